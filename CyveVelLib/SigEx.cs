/*
 * Result of SignatureEx, returned as JSON: whether a signature and a disclaimer rule applied, with
 * their filled HTML.
 */
namespace CyveVelLib;

public class SigEx
{
    public bool SigApplied { get; set; }
    public bool DisApplied { get; set; }
    public string Signature { get; set; }
    public string Disclaimer { get; set; }
}
