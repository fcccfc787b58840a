/*
 * Edits the tablet's active area in an ImGui window and sends each change to the OpenTabletDriver
 * input driver. Size, position and rotation are held in local fields read from ConfigManager.
 * Layout redraws the controls every frame, and on any frame where a slider or button reports a
 * change, Apply writes the fields back and replaces the driver's Config. BeforeFirstLayout runs
 * first so that zero sizes are replaced and the aspect ratio is set before anything divides by it.
 * The window closes itself whenever no such driver is found.
 */
using System;
using System.Numerics;
using GeckoEngine.Gui;
using GeckoEngine.Gui.Components;
using GeckoEngine.Input.Drivers.Tablet;
using Hexa.NET.ImGui;
using osu.Configuration;
using osu.Input;
using OpenTabletDriver.Plugin.Tablet;

namespace osu.GameModes.Options;

public class TabletConfigurator(GeckoEngine.GeckoGame game) : WindowComponent(game)
{
    /// <summary>
    /// Width over height of the area. It is recaptured at start, when the lock is toggled and after
    /// each size preset, and AreaSize multiplies or divides by it to keep the shape.
    /// </summary>
    private float _aspectRatio;
    /// <summary>
    /// Working copies of the stored area, read from ConfigManager when the window is created and
    /// written back only by Apply.
    /// </summary>
    private float _areaSizeX = ConfigManager.gTabletAreaSize.X;
    private float _areaSizeY = ConfigManager.gTabletAreaSize.Y;
    private float _areaPosX = ConfigManager.gTabletAreaPosition.X;
    private float _areaPosY = ConfigManager.gTabletAreaPosition.Y;
    private float _areaRotation = ConfigManager.gTabletAreaRotation;

    private bool _lockAspectRatio = true;
    
    public override void BeforeFirstLayout()
    {
        ImGui.SetNextWindowSize(new Vector2(550, 370), ImGuiCond.Appearing);
        // Without an OpenTabletDriver driver there are no digitizer specifications to read, so the
        // window closes before touching them.
        var driver = InputManager.DriverOfType<OpenTabletDriverDriver>();
        if (driver == null)
        {
            Close();
            return;
        }
        
        DigitizerSpecifications digitizer = driver.TabletDigitizer;

        // A zero side means no area has been set yet. Without this reset, the aspect ratio
        // computed below would divide by zero.
        if (_areaSizeX == 0 || _areaSizeY == 0)
        {
            Reset(digitizer);
        }
        
        CalculateAspectRatio();
    }

    public override string Title => "Tablet Configurator";

    public override void Layout()
    {
        // This check is repeated on every frame, so the window closes instead of drawing if the
        // driver is missing.
        var driver = InputManager.DriverOfType<OpenTabletDriverDriver>();
        if (driver == null)
        {
            Close();
            return;
        }
        
        ImGui.Text("Configuring " + driver.TabletName);
        // Checkbox returns true only on the frame it is toggled. The ratio is then recaptured from
        // the current sizes, so locking keeps whatever shape the area has at that moment.
        if (ImGui.Checkbox("Preserve Aspect Ratio", ref _lockAspectRatio))
        {
            CalculateAspectRatio();
        }
        
        ImGui.Separator();

        DigitizerSpecifications digitizer = driver.TabletDigitizer;

        // Tracks whether any control changed this frame, so the area is applied live while the
        // user drags.
        bool shouldUpdate = AreaSize(digitizer);
        
        ImGui.NewLine();
        
        // Using |= evaluates the right side every time, so the position controls are still drawn
        // when the size has already changed; || would skip them.
        shouldUpdate |= AreaPosition(digitizer);
        
        ImGui.NewLine();
        
        shouldUpdate |= ImGui.SliderFloat("Area Rotation", ref _areaRotation, 0.01f, 360, "%.1f°");
        
        ImGui.Separator();

        if (ImGui.Button("Reset Area"))
        {
            Reset(digitizer);
            shouldUpdate = true;
        }
        ImGui.SameLine();
        // Button is called first so it is drawn every frame. With shouldUpdate first, || would
        // short-circuit and hide the button on frames that have changes.
        if (ImGui.Button("Apply") || shouldUpdate)
        {
            Apply(driver);
        }
        ImGuiEXT.HintText("You can carry this window into gameplay and it will be available in the pause menu.");
    }

    bool AreaSize(DigitizerSpecifications digitizer)
    {
        bool shouldUpdate = false;
        
        bool xSizeChanged = ImGui.SliderFloat("Area Size X", ref _areaSizeX, 0.01f, digitizer.Width, "%.1fmm");
        bool ySizeChanged = ImGui.SliderFloat("Area Size Y", ref _areaSizeY, 0.01f, digitizer.Height, "%.1fmm");
        
        if (_lockAspectRatio)
        {
            // Only the slider that moved drives the other side, and X wins if both report a
            // change. For example, with a ratio of 1.6, dragging X to 80 sets Y to 50.
            if (xSizeChanged)
            {
                _areaSizeY = _areaSizeX / _aspectRatio;
            }
            else if (ySizeChanged)
            {
                _areaSizeX = _areaSizeY * _aspectRatio;
            }
        }
        
        float xPercentage = _areaSizeX / digitizer.Width;
        float yPercentage = _areaSizeY / digitizer.Height;

        // The two sides count as one scale when their shares of the tablet differ by at most half
        // a percent. For example, 76/152 and 47.5/95 both give "Scale: 0.50x".
        bool isUniform = !(Math.Abs(xPercentage - yPercentage) > 0.005);

        if (isUniform)
        {
            ImGui.Text($"Scale: {xPercentage:N2}x");
        }
        else
        {
            ImGui.Text($"X Scale: {xPercentage:N2}x");
            ImGui.Text($"Y Scale: {yPercentage:N2}x");
        }

        if (ImGui.Button("Full Area"))
        {
            FullArea(digitizer);
            shouldUpdate = true;
        }
        ImGui.SameLine();
        if (ImGui.Button("Quarter Area"))
        {
            QuarterArea(digitizer);
            shouldUpdate = true;
        }
        
        return shouldUpdate | xSizeChanged | ySizeChanged;
    }
    
    bool AreaPosition(DigitizerSpecifications digitizer)
    {
        bool shouldUpdate = false;
        
        shouldUpdate |= ImGui.SliderFloat("Area Position X", ref _areaPosX, 0.01f, digitizer.Width, "%.1fmm");
        shouldUpdate |= ImGui.SliderFloat("Area Position Y", ref _areaPosY, 0.01f, digitizer.Height, "%.1fmm");

        if (ImGui.Button("Recenter"))
        {
            Recenter(digitizer);
            shouldUpdate = true;
        }

        return shouldUpdate;
    }

    /// <summary>
    /// Called from Layout when the Apply button is pressed or on any frame where a control changed,
    /// so the settings are saved and handed to the driver while the user drags.
    /// </summary>
    void Apply(OpenTabletDriverDriver driver)
    {
        ConfigManager.gTabletAreaSize = new Vector2(_areaSizeX, _areaSizeY);
        ConfigManager.gTabletAreaPosition = new Vector2(_areaPosX, _areaPosY);
        ConfigManager.gTabletAreaRotation = _areaRotation;
        driver.Config = TabletConfigurationExtensions.FromConfigManager();
    }

    void CalculateAspectRatio() => _aspectRatio = _areaSizeX / _areaSizeY;

    void Reset(DigitizerSpecifications digitizer)
    {
        FullArea(digitizer);
        Recenter(digitizer);
    }

    void FullArea(DigitizerSpecifications digitizer)
    {
        _areaSizeX = digitizer.Width;
        _areaSizeY = digitizer.Height;
        CalculateAspectRatio();
    }
    
    void QuarterArea(DigitizerSpecifications digitizer)
    {
        // Each side is divided by four, so a 152 by 95 surface gives 38 by 23.75, which is one
        // sixteenth of its area.
        _areaSizeX = digitizer.Width / 4f;
        _areaSizeY = digitizer.Height / 4f;
        CalculateAspectRatio();
    }

    /// <summary>
    /// Places the position at the digitizer's midpoint, for example 76, 47.5 on a 152 by 95
    /// surface.
    /// </summary>
    void Recenter(DigitizerSpecifications digitizer)
    {
        _areaPosX = digitizer.Width / 2f;
        _areaPosY = digitizer.Height / 2f;
    }
}
