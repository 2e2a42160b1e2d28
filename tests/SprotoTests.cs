/*
 * Pairs two SprotoRpc objects built from the same two parsed schemas in swapped roles, so that
 * what one encodes the other must decode. Each round trip starts as a client request under a
 * session number; the peer dispatches it, and the peer's response comes back to the client, which
 * maps the session to the protocol it asked. The tests check exact packed bytes, equality of
 * nested structs and arrays after the trip, and that bad names, values, sessions and schema lines
 * throw SprotoException naming the offender.
 */
using Sproto;
using Xunit;

// Through C2S.c2s and S2C.s2c as the client (host S2C, attached C2S) and a server peer parse them.
public class SprotoTests
{
	/// <summary>
	/// xUnit builds a new test object for each test, so every test starts with no pending sessions
	/// on either side.
	/// </summary>
	private SprotoRpc client = new SprotoRpc(SprotoParser.Parse(S2C.s2c), SprotoParser.Parse(C2S.c2s));
	private SprotoRpc peer = new SprotoRpc(SprotoParser.Parse(C2S.c2s), SprotoParser.Parse(S2C.s2c));

	/// <summary>
	/// Builds a struct from alternating names and values: Struct("type", 1, "id", "abc") gives type
	/// = 1 and id = "abc".
	/// </summary>
	private static Dictionary<string, object> Struct(params object[] pairs)
	{
		Dictionary<string, object> values = new Dictionary<string, object>();
		for (int i = 0; i < pairs.Length; i += 2)
		{
			values.Add((string)pairs[i], pairs[i + 1]);
		}
		return values;
	}

	/// <summary>
	/// Sends under session 7 and checks the peer decoded the request unchanged. The answer reuses
	/// the session the peer decoded, so the client can match it only if the session number survived
	/// the trip.
	/// </summary>
	private Dictionary<string, object> ResponseRoundTrip(string proto, Dictionary<string, object> request, Dictionary<string, object> result)
	{
		RpcMessage asked = peer.Dispatch(client.Request(proto, request, 7));
		Assert.Equal(request, asked.body);
		RpcMessage answer = client.Dispatch(peer.Response(proto, result, asked.session));
		Assert.False(answer.isRequest);
		// The client must recover the protocol name from its pending session, since it is checked
		// against the one asked.
		Assert.Equal(proto, answer.name);
		return answer.body;
	}

	[Fact]
	public void Requests_PackExactlyAndThePeerGetsThem()
	{
		// Tags 0 and 1 skipped and an integer past 32 bits, in the data part.
		Assert.Equal(new byte[] { 0x55, 0x02, 0x0E, 0x04, 0x02, 0x11, 0x03, 0x08, 0x1E, 0xF2, 0x05, 0x2A, 0x01 }, client.Request("set_1v1_tops", Struct("hunli", 5000000000L), 1));
		byte[] data = client.Request("login", Struct("type", 1, "id", "abc"), 1);
		Assert.Equal(new byte[] { 0x55, 0x02, 0x08, 0x04, 0x02, 0x11, 0x04, 0x03, 0x07, 0x61, 0x62, 0x63 }, data);
		RpcMessage message = peer.Dispatch(data);
		Assert.True(message.isRequest);
		Assert.Equal("login", message.name);
		Assert.Equal(1L, message.session);
		// Integers decode as long, so the int 1 sent comes back as 1L; dictionary equality
		// compares the values' types too.
		Assert.Equal(Struct("type", 1L, "id", "abc"), message.body);
	}

	[Fact]
	public void Responses_WithNestedStructsAndArrays_ComeBackToTheClientEqual()
	{
		// Covers a negative integer, one past 32 bits, a boolean, an array of structs holding
		// their own arrays, and an empty array; the second top leaves out name and hunli, so
		// absent fields must stay absent.
		Dictionary<string, object> charInfo = Struct("account", "a1", "gold", -5L, "exp", 5000000000L, "is_apply_cycc", true,
			"tops", new List<object>
			{
				Struct("type", 3L, "name", "top", "hunli", 70000L, "accessory_datas", new List<object> { Struct("type", 102L, "is_use", true), Struct("type", 301L, "left_time", -1L, "is_use", false) }),
				Struct("type", 1L, "accessory_datas", new List<object>())
			});
		Assert.Equal(charInfo, ResponseRoundTrip("char_info", Struct("account", "a1"), charInfo));

		// Arrays of plain integers, one of them 1L << 40, and of booleans, beside arrays of
		// structs.
		Dictionary<string, object> result = Struct("err_code", 0L, "exps", new List<object> { 1L, -2L, 1L << 40 }, "hunli", 32767L,
			"coach_rewards", new List<object> { Struct("gold", 10L, "exp", 20L, "hunli", 30L) },
			"extra_add_datas", new List<object> { Struct("exp", 1L, "isUseHalo", true, "isUseSkin", false) },
			"is_add_coach_rewards", new List<object> { true, false, true });
		Assert.Equal(result, ResponseRoundTrip("set_2v2_result", Struct("top_id", 9L, "pk_key", "k"), result));
	}

	[Fact]
	public void AStringOfNonZeroBytes_SurvivesTheTripInAPackedRun()
	{
		string id = "abcdefghijklmnopqrst";
		byte[] data = client.Request("login", Struct("id", id), 2);
		// The 0xFF byte shows the packer wrote the twenty zero-free bytes as a packed run.
		Assert.Contains((byte)0xFF, data);
		Assert.Equal(id, peer.Dispatch(data).body["id"]);
	}

	[Fact]
	public void APushOfAProtocolThatS2CLacks_IsNotRecognised()
	{
		// Only the server's S2C gets notice, so the client's S2C has no protocol to decode the
		// push with.
		SprotoMgr serverPushes = SprotoParser.Parse(S2C.s2c + " notice 1 { request { text 0 : string } }");
		SprotoRpc server = new SprotoRpc(SprotoParser.Parse(C2S.c2s), serverPushes);
		byte[] push = server.Request("notice", Struct("text", "hi"), 3);
		Assert.Throws<SprotoException>(() => client.Dispatch(push));
	}

	[Fact]
	public void Errors_ThrowSprotoException()
	{
		// Each message names its offender: an unknown protocol, a login response the client cannot
		// give, a string for an integer, a struct for an array, an integer for a boolean two
		// levels down.
		Assert.Contains("no_such", Assert.Throws<SprotoException>(() => client.Request("no_such", Struct(), 1)).Message);
		Assert.Contains("login", Assert.Throws<SprotoException>(() => client.Response("login", Struct(), 1)).Message);
		Assert.Contains("type", Assert.Throws<SprotoException>(() => client.Request("login", Struct("type", "x"), 1)).Message);
		Assert.Contains("tops", Assert.Throws<SprotoException>(() => peer.Response("char_info", Struct("tops", Struct()), 1)).Message);
		Assert.Contains("is_use", Assert.Throws<SprotoException>(() => peer.Response("char_info",
			Struct("tops", new List<object> { Struct("accessory_datas", new List<object> { Struct("is_use", 1L) }) }), 1)).Message);
		// A response to a session that no request waits on.
		Assert.Throws<SprotoException>(() => client.Dispatch(peer.Response("login", Struct("err_code", 0L), 99)));
	}

	[Theory]
	[InlineData(".a {\n x 0 : b\n}", "line 2")]
	[InlineData(".a {\n x 0 : integer\n y 0 : string\n}", "line 3")]
	[InlineData(".a {\n x 0 : integer\n x 1 : string\n}", "line 3")]
	[InlineData("p 1 { }\np 2 { }", "line 2")]
	[InlineData("p 1 { }\nq 1 { }", "line 2")]
	[InlineData("# a comment\np 1 {\n request { x 0 integer }\n}", "line 3")]
	[InlineData("p 1 {\n reply { }\n}", "line 2")]
	public void SchemaErrors_NameTheLine(string schema, string line)
	{
		// Faults in order: unknown type b, tag 0 reused, name x reused, protocol name p reused,
		// tag 1 reused, a missing colon counted past the comment line, and a reply section.
		Assert.StartsWith(line + ":", Assert.Throws<SprotoException>(() => SprotoParser.Parse(schema)).Message);
	}
}
