/*
 * String helpers for storage and transport: gzip plus Base64 in both directions, plain UTF-8
 * Base64 in both directions, JSON quote escaping, and a JSONObject helper that unpacks a server
 * user-data field.
 */
using UnityEngine;
using System;
using System.IO;
using System.Text;

public static class StringExtensions
{
	public static string GzipAndBase64Encode(this string plainText)
	{
		var plainTextBytes = Encoding.UTF8.GetBytes(plainText);

		using (var outStream = new MemoryStream())
		{
			// The inner using must close before ToArray, because disposing the GZipStream writes
			// its remaining compressed data and trailer. ToArray still works on a closed
			// MemoryStream.
			using (var zipStream = new Ionic.Zlib.GZipStream(outStream, Ionic.Zlib.CompressionMode.Compress, Ionic.Zlib.CompressionLevel.BestCompression))
			{
				zipStream.Write(plainTextBytes, 0, plainTextBytes.Length);
			}
			return Convert.ToBase64String(outStream.ToArray());
		}
	}

	public static string Base64DecodeAndGunzip(this string base64EncodedData)
	{
		// Invalid Base64 throws FormatException before any decompression.
		var zipBytes = Convert.FromBase64String(base64EncodedData);

		using (var inStream = new MemoryStream(zipBytes))
		{
			using (var zipStream = new Ionic.Zlib.GZipStream(inStream, Ionic.Zlib.CompressionMode.Decompress))
			{
                byte[] buffer = new byte[4096];
                using (var outStream = new MemoryStream())
                {
                    int byteCount;
                    // Copies the decompressed bytes in 4096-byte chunks until Read returns 0.
                    while ((byteCount = zipStream.Read(buffer, 0, buffer.Length)) > 0)
                    {
                        outStream.Write(buffer, 0, byteCount);
                    }
                    // Rewinds so the reader starts at the first decompressed byte, which is read
                    // as UTF-8 unless a byte order mark says otherwise.
                    outStream.Seek(0, SeekOrigin.Begin);
                    using (var reader = new StreamReader(outStream))
                    {
                        return reader.ReadToEnd();
                    }
                }
			}
		}
	}

    public static string Base64Encode(this string plainText)
    {
        var plainTextBytes = Encoding.UTF8.GetBytes(plainText);
        return Convert.ToBase64String(plainTextBytes);
    }

    public static string Base64Decode(this string base64EncodedData) {
        var base64EncodedBytes = Convert.FromBase64String(base64EncodedData);
        return Encoding.UTF8.GetString(base64EncodedBytes);
    }

    public static string JSONEscape(this string jsonString)
    {
        // Backslashes are doubled first, so the backslashes added before quotes are not doubled
        // again. For example, a"b\c becomes a\"b\\c.
        return jsonString.Replace("\\", "\\\\").Replace("\"", "\\\"");
    }

    public static string JSONUnescape(this string escapedJsonString)
    {
        // Reverses JSONEscape output and also turns sequences such as \n into their characters.
        return System.Text.RegularExpressions.Regex.Unescape(escapedJsonString);
    }

    public static JSONObject PopulateUserDataField(this JSONObject jso, JSONObject serverData, string fieldName, JSONObject.Type type = JSONObject.Type.OBJECT)
    {
        // A present field's "Value" string is unescaped and parsed. A missing field becomes an
        // empty JSONObject of the given type, and either result is added to jso under the same
        // name, which is returned for chaining.
        var existingData = serverData.HasField(fieldName) ? JSONObject.Create(JSONExtracting.asString(JSONExtracting.asJSONObject(serverData, fieldName, JSONObject.Type.OBJECT), "Value", () => string.Empty).JSONUnescape()) : JSONObject.Create(type);
        jso.AddField(fieldName, existingData);

        return jso;
    }
}
