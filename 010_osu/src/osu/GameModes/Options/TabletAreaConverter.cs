#if !XNA
using Hexa.NET.ImGui;
using System.Numerics;
using GeckoEngine.Gui.Components;
using GeckoEngine.Input.Drivers.Tablet;
using GeckoEngine.Input.Drivers.Tablet.Conversion;
using osu.Configuration;
using osu.Gui.Components;
using osu.GameModes.Options.Tabs;
using osu.Input;
using System.Text;
using OpenTabletDriver.Plugin;
using OpenTabletDriver.Plugin.Attributes;

namespace osu.GameModes.Options
{
    public class TabletAreaConverter : WindowComponent
    {
        public TabletAreaConverter(GeckoEngine.GeckoGame game) : base(game)
        {
        }

        public override string Title => "Area Converter";

        private int _converterIndex = 0;
        private float _top, _left, _bottom, _right;

        public override void BeforeFirstLayout()
        {
            ImGui.SetNextWindowSize(new Vector2(425, 330), ImGuiCond.Appearing);
            base.BeforeFirstLayout();
        }

        public override void Layout()
        {
            var driver = InputManager.DriverOfType<OpenTabletDriverDriver>();

            // this should never happen as long as the tab is configured correctly, but staring at a blank screen is worse than a crash
            if (driver is null)
            {
                Close();
                return;
            }

            ImGui.Text($"Configuring {driver.TabletName}");

            ImGui.SeparatorText("Original Driver");
            int i = 0;
            foreach (var converter in AreaConversionHelper.Converters)
            {
                if (ImGui.RadioButton(converter.DriversUsedIn, ref _converterIndex, i))
                {
                    Apply(driver, converter);
                }

                if (i % 2 == 0)
                    ImGui.SameLine();

                ++i;
            }

            IAreaConverter converterCurrent = AreaConversionHelper.Converters[_converterIndex];

            ImGui.SeparatorText("Original Driver Area");
            LayoutConverter(driver, converterCurrent);

            ImGui.SeparatorText("Output Area");
            ImGui.Text(driver.InputArea?.ToString() ?? "<none>");

            if (ImGui.Button("Apply"))
            {
                Apply(driver, converterCurrent);
            }
        }

        private void LayoutConverter(OpenTabletDriverDriver driver, IAreaConverter converter)
        {
            bool anyChanged = false;
            anyChanged |=
                ImGui.InputFloat(converter.TopName, ref _top) |
                ImGui.InputFloat(converter.LeftName, ref _left) |
                ImGui.InputFloat(converter.BottomName, ref _bottom) |
                ImGui.InputFloat(converter.RightName, ref _right);

            if (anyChanged)
            {
                Apply(driver, converter);
            }
        }

        void Apply(OpenTabletDriverDriver driver, IAreaConverter converter)
        {
            var area = converter.Convert(
                driver.TabletDigitizer,
                _top, _left,
                _bottom, _right
            );
            
            ConfigManager.gTabletAreaSize = new(area.Width, area.Height);
            ConfigManager.gTabletAreaPosition = area.Position;
            ConfigManager.gTabletAreaRotation = area.Rotation;

            driver.Config = TabletConfigurationExtensions.FromConfigManager();
        }
    }
}
#endif
