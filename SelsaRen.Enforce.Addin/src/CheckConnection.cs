/*
 * Answers whether a session can connect by returning the first item of the result of
 * getActiveServerVersion.
 */
using SelsaRen.Common.Extensibility;
using SelsaRen.Common.Extensibility.Windows;

class CheckConnection : Window
{
    public bool CanConnect(EFCurrentSession cs)
    {
        return getActiveServerVersion(cs).Item1;
    }
}
