/// <summary>
/// Holds two public strings, iv and encrypt, carried together as one value.
/// </summary>
public struct CryptData
{
	public string iv;
	public string encrypt;
}
