using System.CodeDom.Compiler;
using System.Diagnostics;
using System.Resources;

namespace Torletra.Forms.AddressCorrection
{
  [GeneratedCode("System.Resources.Tools.StronglyTypedResourceBuilder", "16.0.0.0"), DebuggerNonUserCode]
  internal class AddressCorrectionCodeBehind
  {
    private static ResourceManager resourceMan;
    private static global::System.Globalization.CultureInfo resourceCulture;

    internal AddressCorrectionCodeBehind() {}

    [global::System.ComponentModel.EditorBrowsable(global::System.ComponentModel.EditorBrowsableState.Advanced)]
    internal static ResourceManager ResourceManager
    {
      get
      {
        if (AddressCorrectionCodeBehind.resourceMan == null)
        {
          ResourceManager resourceManager = new ResourceManager("Torletra.Forms.AddressCorrection.AddressCorrectionCodeBehind", typeof (AddressCorrectionCodeBehind).Assembly);
          AddressCorrectionCodeBehind.resourceMan = resourceManager;
        }
        return AddressCorrectionCodeBehind.resourceMan;
      }
    }

    [global::System.ComponentModel.EditorBrowsable(global::System.ComponentModel.EditorBrowsableState.Advanced)]
    internal static global::System.Globalization.CultureInfo Culture
    {
      get
      {
        return AddressCorrectionCodeBehind.resourceCulture;
      }
      set
      {
        AddressCorrectionCodeBehind.resourceCulture = value;
      }
    }

    internal static string errorLabelTextPlural
    {
      get
      {
        return AddressCorrectionCodeBehind.ResourceManager.GetString("errorLabelTextPlural", AddressCorrectionCodeBehind.resourceCulture);
      }
    }

    internal static string errorLabelTextSingular
    {
      get
      {
        return AddressCorrectionCodeBehind.ResourceManager.GetString("errorLabelTextSingular", AddressCorrectionCodeBehind.resourceCulture);
      }
    }

    internal static string InputInstruction
    {
      get
      {
        return AddressCorrectionCodeBehind.ResourceManager.GetString("InputInstruction", AddressCorrectionCodeBehind.resourceCulture);
      }
    }
  }
}
