/*
 * Describes one page of a PDF: its number, index, name and path, two flags, and the rectangles
 * placed on it.
 */
using iTextSharp.text;
using System;
using System.Collections.Generic;

namespace DigitalSignature.Contract
{
    public class PageLists
    {
        public PageLists()
        {
            // Only rects is created here; Rectangle, an iTextSharp rectangle, stays null until
            // set.
            rects = new List<Rects>();
        }

        public int PageNumber { get; set; }
        public int Index { get; set; }
        public string PageName { get; set; }
        public String PagePath { get; set; }
        public bool Added { get; set; }
        public IList<Rects> rects { get; set; }
        public Rectangle Rectangle { get; set; }
        public Boolean Enable { get; set; }
    }
}
