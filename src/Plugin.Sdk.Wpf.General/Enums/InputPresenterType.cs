namespace Plugin.Sdk.Wpf.Enums
{
    /// <summary>
    /// How the input is entered and shown.
    /// </summary>
    public enum InputPresenterType
    {
        None,
        Integer,
        Double,
        Password,
        PinCode,
        PhoneNumber,
        Date
    }
}
