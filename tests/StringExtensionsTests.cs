/*
 * Checks that the gzip and Base64 encodings round-trip and that JSON escaping handles quotes and
 * backslashes and leaves Zoë as is. Also checks that PopulateUserDataField parses a field's string
 * Value and adds a missing field as an empty array.
 */
using Xunit;

public class StringExtensionsTests
{
	[Fact]
	public void EncodingsRoundTripAndUserDataFieldsAreParsedOrAddedEmpty()
	{
		var text = "Say \"hi\" to C:\\stars, Zoë";
		var serverData = JSONObject.Create("{\"Avatar\":{\"Value\":\"{\\\"Name\\\":\\\"Ann\\\"}\"}}");

		Assert.Equal(text, text.GzipAndBase64Encode().Base64DecodeAndGunzip());
		Assert.Equal(text, text.Base64Encode().Base64Decode());
		Assert.Equal("Say \\\"hi\\\" to C:\\\\stars, Zoë", text.JSONEscape());
		Assert.Equal(text, text.JSONEscape().JSONUnescape());
		Assert.Equal("{\"Avatar\":{\"Name\":\"Ann\"},\"Friends\":[]}", JSONObject.Create().PopulateUserDataField(serverData, "Avatar").PopulateUserDataField(serverData, "Friends", JSONObject.Type.ARRAY).ToString());
	}
}
