using System;

namespace Hue_Demo_PCL.Lib
{
    public static class HueColorConverter
    {
        /// <summary>
        /// Hue runs 0 to 65535 once around the colour wheel (red 0, green 21845, blue 43690) and
        /// saturation 0 to 254; a grey or black colour has neither.
        /// </summary>
        public static void RgbToHueSat(int red, int green, int blue, out int hue, out int saturation)
        {
            int max = Math.Max(red, Math.Max(green, blue));
            int delta = max - Math.Min(red, Math.Min(green, blue));
            hue = 0;
            saturation = 0;
            if (delta == 0)
                return;

            double degrees;
            if (max == red)
                degrees = 60.0 * (green - blue) / delta;
            else if (max == green)
                degrees = 60.0 * (blue - red) / delta + 120;
            else
                degrees = 60.0 * (red - green) / delta + 240;
            if (degrees < 0)
                degrees += 360;

            hue = (int)Math.Round(degrees * 65535 / 360);
            saturation = delta * 254 / max;
        }
    }
}
