using System;

namespace evdaro.Settings
{
    /// <summary>
    /// Where a form was when it closed. A width of 0: never stored.
    /// </summary>
    [Serializable]
    public class FormPositionSettings
    {
        public int Left { get; set; }
        public int Top { get; set; }
        public int Width { get; set; }
        public int Height { get; set; }
        public bool Maximized { get; set; }
    }
}
