/*
 * Holds two lists of delimiter strings, one for plain text and one for HTML, each starting empty.
 */
using System.Collections.Generic;

namespace CyveVel.Publisher.PublisingAgent.Helper
{
    public class EmailDelimiter
    {
        public List<string> TextDelimiters { get; set; } = new List<string>();

        public List<string> HTMLDelimiters { get; set; } = new List<string>();
    }
}
