using System;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using System.Threading;
using DiscordRPC;
using User = osu.Online.Drawable.User;
using DiscordRPC.Message;
using osu;
using osu.GameModes.Online;
using osu.Graphics.Sprites;
using osu.Graphics.UserInterface;
using osu.Online;
using osu.Online.Drawable;
using osu.Online.Social;
using osu.Input;
using Microsoft.Xna.Framework;
using ButtonState = Microsoft.Xna.Framework.Input.ButtonState;
using osu_common;
using osu_common.Bancho;
using osu_common.Bancho.Objects;
using osu_common.Bancho.Requests;
using Xunit;

namespace RetroGecko.Tests.Client.Online;

/// <summary>
/// The user options dialog opened from the chat console's player list, and Discord rich presence with
/// no Discord running.
/// </summary>
[Collection("Client statics")]
public class UserOptionsAndDiscordTests : IDisposable
{
    public UserOptionsAndDiscordTests()
    {
        if (GameBase.Instance == null)
            new GameBase(null);
        GameBase.spriteManagerOverlay ??= new SpriteManager();
        if (field<pTextBox>(typeof(ChatEngine), "input") == null)
            ChatEngine.Initialize();
    }

    public void Dispose()
    {
        GameBase.ActiveDialog?.Close();
        UserProfile.ActiveProfiles.Clear();
        UsersManager.ResetUsers();
        ChatEngine.Friends.Clear();
        ChatEngine.IsVisible = false;
        ChatEngine.Update();
        BanchoClient.Connected = false;
        StreamingManager.CurrentlySpectating = null;
    }

    private static T field<T>(object owner, string name) =>
        (T)(owner as Type ?? owner.GetType()).GetField(name, BindingFlags.NonPublic | BindingFlags.Instance | BindingFlags.Static)
            .GetValue(owner is Type ? null : owner);

    private static List<string> optionTexts() =>
        field<List<pButton>>(GameBase.ActiveDialog, "options").ConvertAll(b => b.Text);

    private static void clickOption(string text) =>
        field<List<pButton>>(GameBase.ActiveDialog, "options").Find(b => b.Text == text).SpriteCollection[0].Click();

    [Fact]
    public void ClickingAPlayerInTheConsoleOpensTheirOptionsAndStartChatOpensTheConversation()
    {
        User bob = new User { Id = 77, Name = "bob", Connected = true };
        UsersManager.AddUser(bob);
        ChatEngine.IsVisible = true;
        ChatEngine.Update();

        pText name = field<List<pSprite>>(typeof(ChatEngine), "consoleSprites").Find(s => s is pText t && t.Text == "bob") as pText;
        name.Click();

        Assert.Single(UserProfile.ActiveProfiles);
        Assert.Equal(new[] { "Start Spectating", "View Profile", "View Ranking", "Start Chat", "Add as Friend", "Cancel" }, optionTexts());

        clickOption("Start Chat");
        Assert.Equal("bob", field<Channel>(typeof(ChatEngine), "currentChannel").Name);
        Assert.Empty(UserProfile.ActiveProfiles);
        Assert.Null(GameBase.ActiveDialog);

        // The line typed next goes to the conversation.
        foreach (Microsoft.Xna.Framework.Input.Keys key in new[] { Microsoft.Xna.Framework.Input.Keys.H, Microsoft.Xna.Framework.Input.Keys.I, Microsoft.Xna.Framework.Input.Keys.Enter })
            osu.Input.Handlers.KeyboardHandler.DoKeyPressed(key);
        Assert.Equal(new[] { "hi" }, ChatEngine.channels.Find(c => c.Name == "bob").messageBuffer.ConvertAll(m => m.Content));

        // A click on the conversation's tab (the click first takes the keys from the line) gives the line the keys again.
        MouseManager.Update(Vector2.One, true, ButtonState.Pressed, ButtonState.Released, 0, true);
        MouseManager.Update(Vector2.One, true, ButtonState.Released, ButtonState.Released, 0, true);
        ChatEngine.Update();
        field<List<pSprite>>(typeof(ChatEngine), "consoleSprites").Find(s => s is pText t && t.Text == "bob").Click();
        foreach (Microsoft.Xna.Framework.Input.Keys key in new[] { Microsoft.Xna.Framework.Input.Keys.O, Microsoft.Xna.Framework.Input.Keys.Enter })
            osu.Input.Handlers.KeyboardHandler.DoKeyPressed(key);
        Assert.Equal(new[] { "hi", "o" }, ChatEngine.channels.Find(c => c.Name == "bob").messageBuffer.ConvertAll(m => m.Content));
    }

    [Fact]
    public void ASecondRequestForAnOpenProfileIsIgnoredAndFriendshipFollowsTheClick()
    {
        User bob = new User { Id = 78, Name = "bob2", Connected = true };
        UsersManager.AddUser(bob);

        UserProfile.DisplayProfileFor(bob);
        pDialog first = GameBase.ActiveDialog;
        UserProfile.DisplayProfileFor(bob);
        Assert.Same(first, GameBase.ActiveDialog);
        Assert.Single(UserProfile.ActiveProfiles);

        clickOption("Add as Friend");
        Assert.True(bob.IsFriend);
        Assert.Contains(78, ChatEngine.Friends);

        UserProfile.DisplayProfileFor(bob);
        clickOption("Cancel Friendship");
        Assert.False(bob.IsFriend);
        Assert.DoesNotContain(78, ChatEngine.Friends);
    }

    [Fact]
    public void APlayerKnownOnlyByNameIsOfferedChatAlone()
    {
        UserProfile.DisplayProfileFor(new User { Name = "ircguest" });
        Assert.Equal(new[] { "Start Chat", "Cancel" }, optionTexts());
    }

    private static DiscordStatusManager startDiscord()
    {
        // The library registers its URI scheme under the home folder: keep that out of the real one.
        string home = Environment.GetEnvironmentVariable("HOME");
        Environment.SetEnvironmentVariable("HOME", Path.Combine(Path.GetTempPath(), "online2_home"));
        try
        {
            DiscordStatusManager discord = new DiscordStatusManager();
            discord.Enable();
            return discord;
        }
        finally
        {
            Environment.SetEnvironmentVariable("HOME", home);
        }
    }

    [Fact]
    public void WithNoDiscordRunningPresenceIsKeptButNeverConnects()
    {
        using DiscordStatusManager discord = startDiscord();
        discord.UpdateStatus(PlayModes.Taiko, bStatus.Playing, "artist - title");
        Thread.Sleep(1000);

        Assert.False(field<bool>(discord, "isReady"));
        Assert.False(field<bool>(discord, "running"));
        RichPresence presence = field<RichPresence>(discord, "presence");
        Assert.Equal("Playing osu!taiko", presence.State);
        Assert.Equal("osu!taiko", presence.Assets.SmallImageText);
        Assert.Equal("artist - title", presence.Details);
    }

    [Fact]
    public void AJoinSecretJoinsItsMatchOnceConnectedAndAForgedOneIsIgnored()
    {
        using DiscordStatusManager discord = startDiscord();
        ClientSideMatch match = new ClientSideMatch(MatchTypes.Standard, MatchScoringTypes.Score, MatchTeamTypes.HeadToHead, PlayModes.Osu,
            "game", "pw", 8, "map", "checksum", 1, Mods.None, 1) { matchId = 42 };
        discord.UpdateMatch(match);
        string secret = field<RichPresence>(discord, "presence").Secrets.JoinSecret;
        Assert.StartsWith("42|pw|", secret);

        MethodInfo join = typeof(DiscordStatusManager).GetMethod("join", BindingFlags.NonPublic | BindingFlags.Instance);
        JoinMessage message(string s)
        {
            JoinMessage m = new JoinMessage();
            typeof(JoinMessage).GetProperty("Secret").SetValue(m, s);
            return m;
        }

        Queue<KeyValuePair<RequestType, bSerializable>> requests = field<Queue<KeyValuePair<RequestType, bSerializable>>>(typeof(BanchoClient), "requests");
        int joins() { lock (requests) return new List<KeyValuePair<RequestType, bSerializable>>(requests).FindAll(r => r.Key == RequestType.Osu_MatchJoin).Count; }
        lock (requests)
            requests.Clear();

        BanchoClient.Connected = true;
        join.Invoke(discord, new object[] { null, message("43|pw|" + secret.Split('|')[2]) });
        GameBase.Scheduler.Update();
        Assert.Equal(0, joins());

        // Asked before bancho has logged in, the join waits for the connection.
        BanchoClient.Connected = false;
        join.Invoke(discord, new object[] { null, message(secret) });
        GameBase.Scheduler.Update();
        Assert.Equal(0, joins());

        BanchoClient.Connected = true;
        Thread.Sleep(1100);
        GameBase.Scheduler.Update();
        GameBase.Scheduler.Update();
        Assert.Equal(1, joins());
        lock (requests)
            requests.Clear();
    }

    [Fact]
    public void EnteringAScreenTellsTheServerAndDiscordWhatThePlayerNowDoes()
    {
        GameBase.content ??= new Microsoft.Xna.Framework.Content.ResourceContentManager(GameBase.Instance.Services, Resource1.ResourceManager);
        using DiscordStatusManager discord = startDiscord();
        GameBase.Discord = discord;
        Queue<KeyValuePair<RequestType, bSerializable>> requests = field<Queue<KeyValuePair<RequestType, bSerializable>>>(typeof(BanchoClient), "requests");
        BanchoClient.Connected = true;
        try
        {
            discord.UpdateStatus(PlayModes.Osu, bStatus.Editing, "map");
            lock (requests)
                requests.Clear();

            GameBase.ChangeModeInstant(OsuModes.FilteredColonThree, true);

            Assert.Equal("In menus", field<RichPresence>(discord, "presence").State);
            lock (requests)
                Assert.Contains(requests, r => r.Key == RequestType.Osu_SendUserStatus && ((bStatusUpdate)r.Value).status == bStatus.Idle);
        }
        finally
        {
            lock (requests)
                requests.Clear();
            GameBase.Discord = null;
            GameBase.Instance.Components.Remove(GameBase.RunningGameMode);
            GameBase.RunningGameMode.Dispose();
            GameBase.RunningGameMode = null;
            GameBase.Mode = OsuModes.Unknown;
        }
    }

    [Fact]
    public void TheHardwareIdKeepsItsFiveSegmentsWhereNoSourceAnswers()
    {
        osu.valvafen.HardwareCollector.Collect();
        Assert.Matches("^([0-9a-f]{32}:){4}[0-9a-f]{32}$", osu.valvafen.HardwareCollector.GetHWID());
    }
}
