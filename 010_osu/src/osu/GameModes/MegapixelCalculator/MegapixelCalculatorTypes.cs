/*
 * Enumerations describing a digital camera for a megapixel calculator: body type, sensor maker,
 * sensor size class and sensor technology.
 */
namespace osu.GameModes.MegapixelCalculator
{
    public enum CameraType { DSLR, Mirrorless, DSLT, RangeFinder, PointAndShoot, Bridge, Smartphone, DigitalBack }

    public enum SensorManufacturer { Sony, Canon, Nikon, Toshiba, Aptina, Samsung, Kodak, DALSA, Panasonic, Fujifilm }

    public enum SensorSize
    {
        /// <summary>
        /// Members take implicit values from 0 in declaration order, so inserting one shifts every
        /// later value.
        /// </summary>
        FF, APSC, APSCCanon, APSH, FourThirds, OneInch, MediumFormat, HalfInch, TwoThirdsInch, OneThirdInch,
        OneOverTwoPointFiftyFiveInch, OneNinthInch, OneOverOneSixtyFifth, OneOverOnePointSeven,
        OneOverOnePointTwentyEight, OneOverOnePointFiftySix
    }

    public enum SensorType
    {
        CCD, CMOS, JFETLBCAS, BSICMOS, StackedCMOS, StackedBSICMOS, PartiallyStackedCMOS,
        DoubleCCD, TripleCCD, CMOSGlobalShutter, SuperCCD, SuperCCDSR, SuperCCDSRPro
    }
}
