namespace CyveVel.Services.SI.ConfigUtility;

public partial class Configurations : Form
{
}
