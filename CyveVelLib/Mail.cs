namespace CyveVelLib;

/// <summary>
/// The mail the rules are applied to: the fields rule conditions can test (see ServicesHelper).
/// </summary>
public class Mail
{
    public string Sender { get; set; }
    public List<string> Recipients { get; set; } = new();
    public string Subject { get; set; }
}
