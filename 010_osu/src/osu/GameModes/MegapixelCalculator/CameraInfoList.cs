/*
 * Holds one camera's specification as settable properties: pixel width and height, model name,
 * maker, enum categories for body type, mount, sensor size class, sensor type and sensor maker,
 * physical sensor dimensions, processor and release date. The constructor fills every property
 * from its arguments and turns a null model name, company or release date into an empty string.
 */
using System;

namespace osu.GameModes.MegapixelCalculator {
    public class CameraInfoList {
        public int Width { get; set; }
        public int Height { get; set; }
        public string Camera { get; set; }
        public string Company { get; set; }
        public CameraType Type { get; set; }
        public CameraMount Mount { get; set; }
        public SensorSize Size { get; set; }
        public SensorType Sensor { get; set; }
        /// <summary>
        /// The sensor dimensions are decimal rather than floating point, so they keep the exact
        /// decimal digits they are given.
        /// </summary>
        public decimal SensorWidth { get; set; }
        public decimal SensorHeight { get; set; }
        public SensorManufacturer SensorManufacturers { get; set; }
        public string ReleaseDate { get; set; }
        public string Processor { get; set; }
        
        public CameraInfoList(int width, int height, string camera, string company, CameraType type, CameraMount mount, SensorSize sensorSize, SensorType sensor, decimal sensorWidth, decimal sensorHeight, SensorManufacturer sensorManufacturer, string processor, string releaseDate) {
            Width = width;
            Height = height;
            Camera = camera ?? "";
            Company = company ?? "";
            Type = type;
            Mount = mount;
            Size = sensorSize;
            Sensor = sensor;
            SensorWidth = sensorWidth;
            SensorHeight = sensorHeight;
            SensorManufacturers = sensorManufacturer;
            // Processor is copied as given, so unlike the other strings it can still be null.
            Processor = processor;
            ReleaseDate = releaseDate ?? "";
        }
    }
}
