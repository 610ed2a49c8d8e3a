/*
 * Holds string constants: the names under which configuration items are stored and looked up, and
 * fixed values for a scheduled task, namely its batch file name, default time text and task name.
 * Both classes carry only constants, so they share no instance state.
 */
namespace Mivolin.Integ.Common.Settings
{
  public  class ConfigItemNames
  {
    public const string PAIRING_MODE = "PairingMode";
    public const string DEFAULT_MERCHANT_ID = "DefaultMerchantID";
    public const string MERCHANT_ID = "MerchantID";
    public const string DEFAULT_TERMINAL_ID = "DefaultTerminalID";
    public const string TERMINAL_ID = "TerminalID";
    public const string POSNAME = "PosName";
    public const string PRINTER_TYPE = "PrinterType";
    public const string SHARED_MID_TID = "SharedMidTid";
    public const string FILEWATCHER_INTERFACE_ENABLED = "FileWatcherInterfaceEnabled";
  }

  public class ScheduledTaskValues
  {
    public const string BATCH_FILE_NAME = "ScheduledTask.bat";
    public const string DEFAULT_TIME = "0000";
    public const string NAME = "Mivolin Terminal Adapter AutoUpdate";
  }
}
