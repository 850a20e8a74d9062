/*
 * Shared protocol codes: KeyID values count down from 0xFF, and ReturnCode marks success as 1 and
 * an error as -1.
 */
using System.Security.Cryptography;
using LitJson;

namespace EldeVio
{
	enum KeyID
	{
		ID = 0xFF,
		TypeIndex = 0xFE,
		Data = 0xFD,
	}

	public enum RequestCode
	{
		Default,
	}

	public enum	ReturnCode
	{
		Successful	= 1,
		Error		= -1,
	}
}
