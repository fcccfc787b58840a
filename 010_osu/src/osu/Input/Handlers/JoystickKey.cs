/*
 * Maps joystick buttons, axis directions and hat directions onto one int key range starting at
 * 300, each name taking the next value after an explicit start.
 */
namespace osu.Input.Handlers
{
    enum JoystickKey
    {
        Button0 = 300,
        Button1,
        Button2,
        Button3,
        Button4,
        Button5,
        Button6,
        Button7,
        Button8,
        Button9,
        Button10,
        Button11,
        Button12,
        Button13,
        Button14,
        Button15,
        Button16,
        Button17,
        Button18,
        Button19,
        Button20,
        Button21,
        Button22,
        Button23,
        Button24,
        Button25,
        Button26,
        Button27,
        Button28,
        Button29,
        Button30,
        Button31,

        /// <summary>
        /// Buttons end at Button31 = 331, so 332 to 339 are unused here; axes restart at 340, each
        /// axis with a Min and a Max value.
        /// </summary>
        AxisXMin = 340,
        AxisXMax, //341
        AxisYMin, //342
        AxisYMax, //343
        AxisZMin, //344
        AxisZMax, //345
        AxisRzMin, //346
        AxisRzMax, //347
        AxisRxMin, //348
        AxisRxMax, //349
        AxisRyMin, //350
        AxisRyMax, //351
        Axis6Min,
        Axis6Max,
        Axis7Min,
        Axis7Max,
        Axis8Min,
        Axis8Max,
        Axis9Min,
        Axis9Max,
        Axis10Min,
        Axis10Max,

        /// <summary>
        /// Hats follow on implicitly from Axis10Max = 361, giving Hat0U = 362 through Hat3L = 377.
        /// </summary>
        Hat0U,
        Hat0R,
        Hat0D,
        Hat0L,
        Hat1U,
        Hat1R,
        Hat1D,
        Hat1L,
        Hat2U,
        Hat2R,
        Hat2D,
        Hat2L,
        Hat3U,
        Hat3R,
        Hat3D,
        Hat3L,

    }
}
