using Xunit;

public class CryptTests
{
    [Fact]
    public void JsonEncryptedWithTheAppKeyDecryptsBackToItself()
    {
        const string json = "[{\"stage_id\":1,\"stage_kind\":0}]";
        string key = AppModel.EncryptKey;

        string iv;
        // The iv comes back from encryption, and decryption needs it as well as the key.
        string encrypted = CryptUtil.EncryptAESBase64(key, json, out iv);

        Assert.Equal(32, key.Length);
        Assert.NotEqual(json, encrypted);
        Assert.Equal(json, CryptUtil.DecryptAESBase64(encrypted, key, iv));
    }
}
