namespace WCATSWPF.Const
{
    /// <summary>Names of the input elements that the account dialogs focus when they open.</summary>
    public static class SettingKey
    {
        public const string TextOldPwd = "TextOldPwd";
        public const string TextInput = "TextInput";
    }
}
