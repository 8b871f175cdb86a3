using Xunit;

public class StringExtensionsTests
{
	const string TEXT = "Say \"hi\" to C:\\stars, Zoë";

	[Fact]
	public void EncodingsRoundTrip()
	{
		Assert.Equal(TEXT, TEXT.GzipAndBase64Encode().Base64DecodeAndGunzip());
		Assert.Equal(TEXT, TEXT.Base64Encode().Base64Decode());
		Assert.Equal("Say \\\"hi\\\" to C:\\\\stars, Zoë", TEXT.JSONEscape());
		Assert.Equal(TEXT, TEXT.JSONEscape().JSONUnescape());
	}

	[Fact]
	public void PopulateUserDataFieldParsesThePresentFieldAndAddsAnEmptyValueForAnAbsentOne()
	{
		var serverData = JSONObject.Create("{\"Avatar\":{\"Value\":\"{\\\"Name\\\":\\\"Ann\\\"}\"}}");

		var populated = JSONObject.Create().PopulateUserDataField(serverData, "Avatar").PopulateUserDataField(serverData, "Friends", JSONObject.Type.ARRAY);

		Assert.Equal("{\"Avatar\":{\"Name\":\"Ann\"},\"Friends\":[]}", populated.ToString());
	}
}
