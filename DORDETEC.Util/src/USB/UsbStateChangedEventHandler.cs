/*
 * Lists USB state changes and the callback that receives one.
 */
namespace DORDETEC.Util.USB
{
    public enum UsbStateChange
    {
        Changed, Added, Removing, Removed
    }
    public delegate void UsbStateChangedEventHandler(UsbStateChange state); 
}
