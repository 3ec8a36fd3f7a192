/*
 * Plain property bag describing the software: name, id, version, icon, main form, and two opaque
 * strings P1 and P2, with no logic.
 */
using System;
using System.Drawing;
using System.Windows.Forms;

namespace Com.Aldevia.Framework.Plugin.Model
{
    public class SoftInfo
    {
        public string Name { get; set; }

        public string Id { get; set; }

        public string Version { get; set; }

        public Icon Icon { get; set; }

        public string P1 { get; set; }

        public string P2 { get; set; }

        /**
         * Main Form
         */
        public Form MainForm { get; set; }
    }
}
