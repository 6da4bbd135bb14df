/*
 * Holds one string as both display text and value; ToString returns Text, so a combo box shows
 * that text.
 */
#region


#endregion

namespace CyveVel.Services.SI.ConfigUtility.ServiceClient;

public class ComboBoxItem
{
    public ComboBoxItem(string value)
    {
        Text = value;
        Value = value;
    }

    public string Text { get; set; }
    public string Value { get; set; }

    public override string ToString()
    {
        return Text;
    }
}
