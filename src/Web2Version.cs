// Version information
internal class Web2Version
{
    public const string SwCompany = "Tellenix Systèmes SolidWorks Corporation";
    public const string SWCopyright = "Copyright © 1995-2025 Tellenix Systemes.";
    public const string ProdName = "SOLIDWORKS PDM";
    public const string ProdAppVersion = "33.4.1";
    public const string ProdFileVersion = "33.4.1.0002";

    /// <summary>
    /// The private constructor keeps the class from being instantiated, so its constants are read
    /// only through the type name.
    /// </summary>
    private Web2Version()
    {
    }
}
