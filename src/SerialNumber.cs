// Makes the serial number that identifies this install.
public static class SerialNumber
{
    public static string Generate()
    {
        return System.Guid.NewGuid().ToString("N").ToUpper();
    }
}
