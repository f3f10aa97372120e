/*
 * Holds a group of four page slots, each with its own index, page number, enabled flag and text
 * fields for visibility, color and font color, plus an id in Tid.
 */
using System;

namespace DigitalSignature.Contract
{
   /// <summary>
   /// Slots are separate numbered properties, not a list, so code filling a group must set each
   /// slot by name; visibility is text here, not a bool.
   /// </summary>
   public class PdfPagesList
    {
        public Int32 Tid { get; set; }
        public int Index1 { get; set; }
        public int PageNumber1 { get; set; }
        public bool Enable1 { get; set; }
        public string Visible1 { get; set; }
        public string color1 { get; set; }
        public string Fontcolor1 { get; set; }

        //Two

        public int Index2 { get; set; }
        public int PageNumber2 { get; set; }
        public bool Enable2 { get; set; }
        public string Visible2 { get; set; }
        public string color2 { get; set; }
        public string Fontcolor2 { get; set; }

        //Three 

        public int Index3 { get; set; }
        public int PageNumber3 { get; set; }
        public bool Enable3 { get; set; }
        public string Visible3 { get; set; }
        public string color3 { get; set; }
        public string Fontcolor3 { get; set; }


        //Four

        public int Index4 { get; set; }
        public int PageNumber4 { get; set; }
        public bool Enable4 { get; set; }
        public string Visible4 { get; set; }
        public string color4 { get; set; }
        public string Fontcolor4 { get; set; }

    }
}
