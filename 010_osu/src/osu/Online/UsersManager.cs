/*
 * Keeps the roster of known users in a list and in a dictionary keyed by id, updating both
 * together, each under its own lock. Adding a user triggers a friend check in ChatEngine; removing
 * one first reports the quit to ChatEngine and marks the user disconnected. Name lookups ignore
 * case, and GetUserByNameEx retries with spaces turned into underscores.
 */
using System;
using System.Collections.Generic;
using osu.Online.Social;
using osu.Online.Drawable;
using osu_common.Bancho.Objects;

namespace osu.Online;

internal static class UsersManager
{
    internal static List<User> Users = new(16384);
    internal static Dictionary<int, User> UserDictionary = new(16384);

    internal static void AddUser(User user)
    {
        lock (Users) Users.Add(user);
        // Dictionary.Add throws on a duplicate id, and by then the user is already in the list.
        lock (UserDictionary) UserDictionary.Add(user.Id, user);

        ChatEngine.CheckFriend(user);
    }

    internal static void RemoveUser(User user)
    {
        ChatEngine.HandleUserQuit(user.Id, QuitNewState.Quit);
        user.Connected = false;

        lock (Users) Users.Remove(user);
        lock (UserDictionary) UserDictionary.Remove(user.Id);
    }

    internal static void ResetUsers()
    {
        lock (Users)
            Users.Clear();

        lock (UserDictionary)
            UserDictionary.Clear();

        ChatEngine.ResetUsers();
    }

    internal static User GetUserById(int id, bool fill = true)
    {
        if (!UserDictionary.TryGetValue(id, out var user))
            return null;

        // Each user found is asked for presence, with fill passed through.
        user.RequestPresence(fill);

        return user;
    }

    internal static User GetUserByNameEx(string name)
    {
        if (string.IsNullOrEmpty(name))
            return null;

        var user = GetUserByName(name);

        if (user == null)
            return GetUserByName(name.Replace(' ', '_'));

        return user;
    }

    /// <summary>
    /// Returns the first user whose name matches ignoring case, or null when there is none.
    /// </summary>
    internal static User GetUserByName(string name)
    {
        lock (Users)
            return Users.Find(u => string.Compare(u.Name, name, StringComparison.OrdinalIgnoreCase) == 0);
    }
}
