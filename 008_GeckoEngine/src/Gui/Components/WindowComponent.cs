/*
 * Base for game components shown as ImGui windows: subclasses give a Title and Layout and may
 * override flags, closability and layout hooks. ShowDialog registers the window with the game's
 * GUI, and one field holds the open state.
 */
using System;
using Microsoft.Xna.Framework;
using Hexa.NET.ImGui;

namespace GeckoEngine.Gui.Components;

public abstract class WindowComponent(GeckoGame game) : GameComponent(game)
{
    protected readonly GeckoGame Game = game;
    
    protected internal int Id;
    
    internal int LastTitleHash;
    internal string WorkingWindowTitle;
    
    public abstract string Title { get; }
    
    public virtual ImGuiWindowFlags Flags => ImGuiWindowFlags.None;
    public virtual bool AllowUserToClose => true;
    
    private bool _isOpen = true;

    public virtual void BeforeFirstLayout()
    {
    }

    public virtual void BeforeLayout()
    {
    }
    
    public abstract void Layout();
    
    public virtual void AfterLayout(bool wasShown)
    {
    }
    
    public virtual void AfterLastLayout()
    {
    }

    public event EventHandler? OnClose;

    public bool IsOpen
    {
        get => _isOpen;
        // Assigning false runs Close so OnClose fires; assigning true leaves the state unchanged.
        set
        {
            if (!value)
                Close();
        }
    }

    public virtual void Close()
    {
        _isOpen = false;
        OnClose?.Invoke(this, EventArgs.Empty);
    }

    public void ShowDialog()
    {
        Game.Gui.AddWindow(this);   
    }

    protected internal bool PerformedFirstLayout { get; internal set; }
    
    /// <summary>
    /// Writes through this reference change the flag without calling Close, so OnClose is not
    /// raised for them.
    /// </summary>
    internal ref bool IsOpenRef => ref _isOpen;
}
