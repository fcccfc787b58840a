/*
 * Tablet input driver built on OpenTabletDriver. The driver detects tablets, and the first one
 * found gets an absolute output mode that points back at this class, while pen button reports
 * arrive through OnDeviceReport. Detection, device choice and area mapping rerun when tablets or
 * devices change; the mapping alone reruns when the graphics device resets or Config is set. The
 * mapping sends the configured or full digitizer area to the whole viewport. The cursor and button
 * members read fields that SetPosition, SetPressure and the report handler write.
 */
using System.Diagnostics;
using System.Numerics;
using Microsoft.Extensions.DependencyInjection;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Input;
using NotEnoughLogs;
using OpenTabletDriver;
using OpenTabletDriver.Plugin.Devices;
using OpenTabletDriver.Plugin.Platform.Pointer;
using OpenTabletDriver.Plugin.Tablet;
using XnaButtonState = Microsoft.Xna.Framework.Input.ButtonState;
using Vector2 = System.Numerics.Vector2;

namespace GeckoEngine.Input.Drivers.Tablet;

public class OpenTabletDriverDriver : InputDriver, IAbsolutePointer, IPressureHandler
{
    private readonly Driver _driver;
    
    private InputDeviceTree? _device;
    private AbsoluteTabletMode? _outputMode;
    private readonly GeckoGame _game;
    
    public TabletConfiguration Config
    {
        private get;
        set
        {
            field = value;
            UpdateTabletArea();
        }
    }
    
    public override InputType Type => InputType.Cursor | InputType.Click;
    /// <summary>
    /// The driver is active only with a tablet chosen and a position received within the last 50
    /// ms, so it lapses 50 ms after the last position.
    /// </summary>
    public override bool IsActive => _device != null && _stopwatch.ElapsedMilliseconds < 50;
    /// <summary>
    /// Priority 1 ranks above the base class default of 0.
    /// </summary>
    public override sbyte Priority => 1;

    public string? TabletName => _device?.Properties.Name;
    public DigitizerSpecifications? TabletDigitizer => _device?.Properties.Specifications.Digitizer;

    public OpenTabletDriver.Plugin.Area? InputArea => _outputMode?.Input;
    public OpenTabletDriver.Plugin.Area? OutputArea => _outputMode?.Output;

    private readonly Stopwatch _stopwatch = Stopwatch.StartNew();
    
    public OpenTabletDriverDriver(GeckoGame game, TabletConfiguration config)
    {
        _game = game;
        // Config is set before the OpenTabletDriver driver exists. The remap it triggers returns
        // early because no tablet is chosen yet.
        Config = config;
        // The driver is resolved from OpenTabletDriver's service collection, with Driver added as
        // transient.
        ServiceProvider serviceProvider = new DriverServiceCollection().AddTransient<Driver>().BuildServiceProvider();
        _driver = serviceProvider.GetRequiredService<Driver>();
        
        _driver.TabletsChanged += DriverOnTabletsChanged;
        _driver.CompositeDeviceHub.DevicesChanged += CompositeDeviceHubOnDevicesChanged;
        // A graphics device reset can change the viewport, which the output area is sized from.
        _game.GraphicsDevice.DeviceReset += GraphicsDeviceOnDeviceReset;
    }

    private void DriverOnTabletsChanged(object? sender, IEnumerable<TabletReference> e)
    {
        UpdateActiveTablet();
        UpdateTabletArea();
    }

    private void CompositeDeviceHubOnDevicesChanged(object? sender, DevicesChangedEventArgs e)
    {
        // Events with neither additions nor removals are ignored; any other change reruns
        // detection, device choice and mapping.
        if (!e.Additions.Any() && !e.Removals.Any())
            return;
        
        DetectTablets();
        UpdateActiveTablet();
        UpdateTabletArea();
    }

    private void GraphicsDeviceOnDeviceReset(object? sender, EventArgs e) => UpdateTabletArea();

    public override bool Initialize()
    {
        // Detection runs on a thread pool task, so Initialize returns true before any tablet is
        // found, and the first mapping happens later on that thread.
        Task.Run(() =>
        {
            DetectTablets();
            UpdateActiveTablet();
            UpdateTabletArea();
        });
        return true;
    }

    private void DetectTablets()
    {
        _game.Logger.LogInfo(GeckoCategory.Input, "Detecting tablets...");
        _driver.Detect();
    }

    private void UpdateActiveTablet()
    {
        // Only the first input device is used. With none, the device and output mode are cleared,
        // which also makes IsActive false.
        InputDeviceTree? device = _driver.InputDevices.FirstOrDefault();
        if (device == null)
        {
            _device = null;
            _outputMode = null;
            _game.Logger.LogInfo(GeckoCategory.Input, "No tablets found.");
            return;
        }
        
        _game.Logger.LogInfo(GeckoCategory.Input, $"Found tablet '{device.Properties.Name}'.");
        _device = device;
        // The output mode's pointer is this driver, so the positions it produces arrive through
        // SetPosition.
        _outputMode = new AbsoluteTabletMode(this);
        device.OutputMode = _outputMode;
        // The output mode receives a reference to the tablet it serves.
        device.OutputMode.Tablet = device.CreateReference();
        foreach (InputDevice inputDevice in device.InputDevices)
        {
            inputDevice.Report += OnDeviceReport;
            inputDevice.ConnectionStateChanged += OnDeviceConnectionStateChanged;
        }
    }

    private void OnDeviceConnectionStateChanged(object? sender, bool connected)
    {
        InputDevice device = (InputDevice)sender!;
        // Connect events change nothing; on disconnect, this device's report and connection
        // handlers are removed.
        if (connected) return;
        
        device.Report -= OnDeviceReport;
        device.ConnectionStateChanged -= OnDeviceConnectionStateChanged;
    }

    private void UpdateTabletArea()
    {
        // Does nothing until a tablet with digitizer specifications and an output mode both exist.
        if (TabletDigitizer is not { } digitizer || _outputMode == null)
            return;
        
        Rectangle area = _game.GraphicsDevice.Viewport.Bounds;
        // Without a configured input area the whole digitizer is used, centred on its midpoint; a
        // 152 by 95 digitizer centres at (76, 47.5).
        _outputMode.Input = Config.InputArea ?? new OpenTabletDriver.Plugin.Area(digitizer.Width, digitizer.Height, new Vector2(digitizer.Width/2f, digitizer.Height/2f));
        // The output fills the viewport, so a 1024x768 viewport gives an area centred at (512,
        // 384).
        _outputMode.Output = new OpenTabletDriver.Plugin.Area(area.Width, area.Height, new Vector2(area.Width/2f, area.Height/2f));
        _game.Logger.LogInfo(GeckoCategory.Input, $"Mapped area of tablet from {_outputMode.Input}->{_outputMode.Output}");
    }

    private Vector2 _pos;
    private float _tipPressure;
    private bool _firstButtonPressed;
    private bool _secondButtonPressed;
    
    public override Vector2 CursorPosition
    {
        get
        {
            // Reading the position also moves the system mouse to it, truncated to whole pixels.
            Mouse.SetPosition((int)_pos.X, (int)_pos.Y);
            return _pos;
        }
    }

    /// <summary>
    /// Left is pressed only while pressure strictly exceeds Config.TipPressure. The first pen
    /// button maps to Middle and the second to Right.
    /// </summary>
    public override MouseButtonState ButtonState => new MouseButtonState
    {
        Left = _tipPressure > Config.TipPressure ? XnaButtonState.Pressed : XnaButtonState.Released,
        Right = _secondButtonPressed ? XnaButtonState.Pressed : XnaButtonState.Released,
        Middle = _firstButtonPressed ? XnaButtonState.Pressed : XnaButtonState.Released
    };

    public void SetPosition(Vector2 pos)
    {
        _pos = pos;
        // Each position restarts the stopwatch that IsActive checks.
        _stopwatch.Restart();
    }
    
    public void SetPressure(float percentage) => _tipPressure = percentage;

    private void OnDeviceReport(object? sender, IDeviceReport report)
    {
        // Only tablet reports are handled; other report types are dropped.
        if (report is ITabletReport tabletReport)
            HandleTabletReport(tabletReport);
    }
    
    private void HandleTabletReport(ITabletReport report)
    {
        // Each button is read only when the report carries that many buttons, so a missing button
        // keeps its last state.
        if (report.PenButtons.Length >= 1)
            _firstButtonPressed = report.PenButtons[0];
        if (report.PenButtons.Length > 1)
            _secondButtonPressed = report.PenButtons[1];
    }

    /// <summary>
    /// Unsubscribes from the driver's events and the graphics device reset, then disposes the
    /// driver.
    /// </summary>
    public override void Dispose()
    {
        _driver.TabletsChanged -= DriverOnTabletsChanged;
        _driver.CompositeDeviceHub.DevicesChanged -= CompositeDeviceHubOnDevicesChanged;
        _driver.Dispose();
        _game.GraphicsDevice.DeviceReset -= GraphicsDeviceOnDeviceReset;
        base.Dispose();
        GC.SuppressFinalize(this);
    }
}
