/*
 * Holds a form's name, size and screen position as plain settable properties.
 */
using System;

namespace StationMaster.Classes
{
    internal class FormState
    {
        public string FormName { get; set; }
        public Int32 Width { get; set; }
        public Int32 Height { get; set; }

        public Int32 X { get; set; }
        public Int32 Y { get; set; }
    }
}
