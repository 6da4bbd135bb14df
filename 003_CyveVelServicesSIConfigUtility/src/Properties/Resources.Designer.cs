#region

using System.CodeDom.Compiler;
using System.ComponentModel;
using System.Diagnostics;
using System.Globalization;
using System.Resources;
using System.Runtime.CompilerServices;
using System.Drawing;

#endregion

namespace CyveVel.Services.SI.ConfigUtility.Properties;

[GeneratedCode("System.Resources.Tools.StronglyTypedResourceBuilder", "17.0.0.0")]
[DebuggerNonUserCode]
[CompilerGenerated]
internal class Resources
{
    private static ResourceManager resourceMan;

    private static CultureInfo resourceCulture;

    internal Resources()
    {
    }

    [EditorBrowsable(EditorBrowsableState.Advanced)]
    internal static ResourceManager ResourceManager
    {
        get
        {
            if (ReferenceEquals(resourceMan, null))
            {
                var temp = new ResourceManager("CyveVel.Services.SI.ConfigUtility.Properties.Resources",
                    typeof(Resources).Assembly);
                resourceMan = temp;
            }

            return resourceMan;
        }
    }

    [EditorBrowsable(EditorBrowsableState.Advanced)]
    internal static CultureInfo Culture
    {
        get => resourceCulture;
        set => resourceCulture = value;
    }

    internal static Bitmap Add => (Bitmap)ResourceManager.GetObject("Add", resourceCulture);

    internal static Bitmap cross => (Bitmap)ResourceManager.GetObject("cross", resourceCulture);

    internal static Bitmap Save2 => (Bitmap)ResourceManager.GetObject("Save2", resourceCulture);

    internal static Bitmap Spin_1s_200px => (Bitmap)ResourceManager.GetObject("Spin-1s-200px", resourceCulture);

    internal static Bitmap Tick => (Bitmap)ResourceManager.GetObject("Tick", resourceCulture);

    internal static Bitmap Tick_Black => (Bitmap)ResourceManager.GetObject("Tick_Black", resourceCulture);
}
