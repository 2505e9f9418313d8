using System;
using System.Reflection;
using Microsoft.Win32;

namespace SafetyGuard
{
    /// <summary>
    /// The SafetyGuard options, one registry value per OptionData field under
    /// HKLM\SOFTWARE\EntranceGuard\SafetyGuard.
    /// </summary>
    public class RegData
    {
        private const string _keyName = @"SOFTWARE\EntranceGuard\SafetyGuard";

        /// <summary>
        /// The flags are 0 or 1; the three common ones start at 1, as the page's boxes and its
        /// 'Use Default' button do.
        /// </summary>
        public class OptionData
        {
            public short RecordTimeMark     = 1;
            public short TurnOffMonitor     = 1;
            public short WarningMessage     = 1;
            public short eMailNotify        = 0;
            public short LogonSmtpServer    = 0;
            public short RequireSSL         = 0;
            public short EnableSmsNotify    = 0;
            public string Sender            = "";
            public string Receiver          = "";
            public string SmtpServer        = "";
            public string UserName          = "";
            public string Password          = "";
            public string Port              = "";
            public string SmsAccount        = "";
            public string SmsPassword       = "";
            public string PhoneNumber       = "";
        }

        /// <summary>
        /// A value not stored yet keeps its default.
        /// </summary>
        public void Load(out OptionData optionData)
        {
            optionData = new OptionData();

            RegistryKey key = Registry.LocalMachine.OpenSubKey(_keyName, false);
            if (key == null)
                return;

            foreach (FieldInfo field in typeof(OptionData).GetFields())
            {
                object value = key.GetValue(field.Name, field.GetValue(optionData));
                field.SetValue(optionData, Convert.ChangeType(value, field.FieldType));
            }
            key.Close();
        }

        /// <summary>
        /// The flags are stored as DWORD values and the texts as strings.
        /// </summary>
        public void Save(OptionData optionData)
        {
            RegistryKey key = Registry.LocalMachine.CreateSubKey(_keyName);

            foreach (FieldInfo field in typeof(OptionData).GetFields())
            {
                object value = field.GetValue(optionData);
                if (value is short)
                    value = Convert.ToInt32(value);
                key.SetValue(field.Name, value);
            }
            key.Close();
        }
    }
}
