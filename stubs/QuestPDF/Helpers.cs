// Small working replacement for QuestPDF's helpers (the package is not served here): the colours and the
// placeholder 016 uses.
using System;
using QuestPDF.Infrastructure;

namespace QuestPDF.Helpers
{
    public static class Colors
    {
        public static readonly Color Black = Color.FromHex("#000000");
        public static readonly Color White = Color.FromHex("#FFFFFF");

        public static class Grey
        {
            public static readonly Color Lighten3 = Color.FromHex("#EEEEEE");
            public static readonly Color Lighten2 = Color.FromHex("#E0E0E0");
        }
    }

    public static class Placeholders
    {
        private static readonly Random Random = new Random();

        /// <summary>A made-up date and time within the last 100 days, as placeholder text.</summary>
        public static string DateTime()
        {
            return System.DateTime.Now.AddSeconds(-Random.NextDouble() * 100 * 24 * 3600).ToString("g");
        }
    }
}
