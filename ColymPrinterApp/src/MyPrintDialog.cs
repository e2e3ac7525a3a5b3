namespace WelviMex.ColymPrinterApp
{
    /// <summary>
    /// Marks the printer app's assembly, whose public key token App checks at start.
    /// </summary>
    internal class MyPrintDialog
    {
    }
}
