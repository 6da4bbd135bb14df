namespace CyveVelLib;

public class Mail
{
    public string Sender { get; set; }
}
