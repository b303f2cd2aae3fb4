// Stand-in for Easy Save 3's settings: the encryption and its password.
public class ES3Settings
{
    public ES3.EncryptionType Encryption;
    public string Password;

    public ES3Settings(ES3.EncryptionType encryption, string password)
    {
        Encryption = encryption;
        Password = password;
    }
}
