// Replacement for the sproto runtime, which no registry here serves: the schema language as C2S and
// S2C use it, the wire format, 0-packing and the RPC header, written from the format's facts.
using System.Buffers.Binary;
using System.Text;
using System.Text.RegularExpressions;

namespace Sproto
{
	public class SprotoException : Exception
	{
		public SprotoException(string message) : base(message)
		{
		}
	}

	// A parsed schema: its top-level types (.package among them) and its protocols.
	public class SprotoMgr
	{
		internal SprotoType root = new SprotoType();
		internal Dictionary<string, SprotoProtocol> protocols = new Dictionary<string, SprotoProtocol>();
		internal Dictionary<long, SprotoProtocol> protocolTags = new Dictionary<long, SprotoProtocol>();

		internal SprotoProtocol Protocol(string name)
		{
			SprotoProtocol protocol;
			if (!protocols.TryGetValue(name, out protocol))
			{
				throw new SprotoException("unknown protocol " + name);
			}
			return protocol;
		}
	}

	internal class SprotoProtocol
	{
		public string name;
		public int tag;
		public SprotoType request;// null when the protocol has no request block
		public SprotoType response;// null when it has no response block
	}

	internal class SprotoField
	{
		public string name;
		public int tag;
		public string typeName;// integer, boolean, string or a struct's name
		public bool array;
		public SprotoType type;// the struct, null for integer, boolean and string
		public int line;
	}

	internal class SprotoType
	{
		public string name;
		public SprotoType parent;// the scope that a name not declared here is looked up in
		public List<SprotoField> fields = new List<SprotoField>();// in ascending tags once parsed
		public Dictionary<string, SprotoType> types = new Dictionary<string, SprotoType>();

		// The field part, one 16-bit entry a present field, then the data part, as
		// shared/sproto-wire.md tells.
		public byte[] Encode(Dictionary<string, object> values)
		{
			List<int> entries = new List<int>();
			MemoryStream data = new MemoryStream();
			BinaryWriter writer = new BinaryWriter(data);
			int expected = 0;
			foreach (SprotoField field in fields)
			{
				object value;
				if (!values.TryGetValue(field.name, out value) || value == null)
				{
					continue;
				}
				if (field.tag > expected)
				{
					entries.Add(2 * (field.tag - expected) - 1);
				}
				expected = field.tag + 1;
				if (field.array)
				{
					List<object> items = value as List<object>;
					if (items == null)
					{
						throw WrongType(field, value);
					}
					entries.Add(0);
					WriteChunk(writer, ArrayBytes(field, items));
					continue;
				}
				value = Checked(field, value);
				if (value is bool || (value is long && (long)value >= 0 && (long)value <= 0x7ffe))
				{
					entries.Add((Convert.ToInt32(value) + 1) * 2);
				}
				else
				{
					entries.Add(0);
					WriteChunk(writer, Bytes(field, value));
				}
			}
			MemoryStream encoded = new MemoryStream();
			BinaryWriter output = new BinaryWriter(encoded);
			output.Write((ushort)entries.Count);
			foreach (int entry in entries)
			{
				output.Write((ushort)entry);
			}
			output.Write(data.ToArray());
			return encoded.ToArray();
		}

		// Reads the struct that starts at offset and moves offset past it; tags not declared here are
		// skipped.
		public Dictionary<string, object> Decode(byte[] buffer, ref int offset)
		{
			Dictionary<string, object> values = new Dictionary<string, object>();
			int count = BinaryPrimitives.ReadUInt16LittleEndian(buffer.AsSpan(offset));
			int entryAt = offset + 2;
			offset = entryAt + 2 * count;
			int tag = 0;
			for (int i = 0; i < count; i++)
			{
				int entry = BinaryPrimitives.ReadUInt16LittleEndian(buffer.AsSpan(entryAt + 2 * i));
				if ((entry & 1) != 0)
				{
					tag += (entry + 1) / 2;
					continue;
				}
				SprotoField field = fields.Find(f => f.tag == tag);
				tag++;
				if (entry != 0)
				{
					if (field != null)
					{
						values[field.name] = field.typeName == "boolean" ? (object)(entry / 2 - 1 != 0) : (long)(entry / 2 - 1);
					}
					continue;
				}
				int length = BinaryPrimitives.ReadInt32LittleEndian(buffer.AsSpan(offset));
				int start = offset + 4;
				offset = start + length;
				if (field != null)
				{
					values[field.name] = field.array ? DecodeArray(field, buffer, start, length) : DecodeValue(field, buffer, start, length);
				}
			}
			return values;
		}

		// The value as its field's type wants it (an int becomes a long), else SprotoException.
		private object Checked(SprotoField field, object value)
		{
			bool fits = field.type != null ? value is Dictionary<string, object>
				: field.typeName == "string" ? value is string
				: field.typeName == "boolean" ? value is bool
				: value is long || value is int;
			if (!fits)
			{
				throw WrongType(field, value);
			}
			return value is int ? (long)(int)value : value;
		}

		private SprotoException WrongType(SprotoField field, object value)
		{
			return new SprotoException("field " + field.name + " of " + name + " wants " + (field.array ? "*" : "") + field.typeName + ", not " + (value == null ? "null" : value.GetType().Name));
		}

		private static void WriteChunk(BinaryWriter writer, byte[] bytes)
		{
			writer.Write(bytes.Length);
			writer.Write(bytes);
		}

		private byte[] Bytes(SprotoField field, object value)
		{
			if (field.type != null)
			{
				return field.type.Encode((Dictionary<string, object>)value);
			}
			if (value is string)
			{
				return Encoding.UTF8.GetBytes((string)value);
			}
			if (value is bool)
			{
				return new byte[] { (byte)((bool)value ? 1 : 0) };
			}
			long number = (long)value;
			MemoryStream bytes = new MemoryStream();
			BinaryWriter writer = new BinaryWriter(bytes);
			if (number == (int)number)
			{
				writer.Write((int)number);
			}
			else
			{
				writer.Write(number);
			}
			return bytes.ToArray();
		}

		// Integers share one width, given in the first byte; booleans take a byte each; strings and
		// structs each have their length before them.
		private byte[] ArrayBytes(SprotoField field, List<object> items)
		{
			List<object> values = items.Select(item => Checked(field, item)).ToList();
			MemoryStream bytes = new MemoryStream();
			BinaryWriter writer = new BinaryWriter(bytes);
			if (field.typeName == "integer" && values.Count > 0)
			{
				bool wide = values.Exists(v => (long)v != (int)(long)v);
				writer.Write((byte)(wide ? 8 : 4));
				foreach (object value in values)
				{
					if (wide)
					{
						writer.Write((long)value);
					}
					else
					{
						writer.Write((int)(long)value);
					}
				}
			}
			else
			{
				foreach (object value in values)
				{
					if (field.typeName == "boolean")
					{
						writer.Write(Bytes(field, value));
					}
					else
					{
						WriteChunk(writer, Bytes(field, value));
					}
				}
			}
			return bytes.ToArray();
		}

		private object DecodeValue(SprotoField field, byte[] buffer, int start, int length)
		{
			if (field.type != null)
			{
				return field.type.Decode(buffer, ref start);
			}
			if (field.typeName == "string")
			{
				return Encoding.UTF8.GetString(buffer, start, length);
			}
			if (field.typeName == "boolean")
			{
				return buffer[start] != 0;
			}
			return length == 4 ? BinaryPrimitives.ReadInt32LittleEndian(buffer.AsSpan(start)) : BinaryPrimitives.ReadInt64LittleEndian(buffer.AsSpan(start));
		}

		private List<object> DecodeArray(SprotoField field, byte[] buffer, int start, int length)
		{
			List<object> items = new List<object>();
			int end = start + length;
			// Integers and booleans have a fixed width; strings and structs a length each.
			int width = field.typeName == "boolean" ? 1 : field.typeName == "integer" && length > 0 ? buffer[start++] : 0;
			while (start < end)
			{
				int size = width;
				if (size == 0)
				{
					size = BinaryPrimitives.ReadInt32LittleEndian(buffer.AsSpan(start));
					start += 4;
				}
				items.Add(DecodeValue(field, buffer, start, size));
				start += size;
			}
			return items;
		}
	}

	public static class SprotoParser
	{
		// A schema error throws SprotoException naming its line.
		public static SprotoMgr Parse(string schema)
		{
			return new SchemaReader(schema).Read();
		}
	}

	internal class SchemaReader
	{
		private List<string> tokens = new List<string>();
		private List<int> lines = new List<int>();
		private int position;
		private List<SprotoType> structs = new List<SprotoType>();

		public SchemaReader(string schema)
		{
			string[] text = schema.Split('\n');
			for (int i = 0; i < text.Length; i++)
			{
				// A comment runs from # to the end of the line.
				foreach (Match match in Regex.Matches(text[i].Split('#')[0], @"\w+|\S"))
				{
					tokens.Add(match.Value);
					lines.Add(i + 1);
				}
			}
		}

		public SprotoMgr Read()
		{
			SprotoMgr mgr = new SprotoMgr();
			while (position < tokens.Count)
			{
				if (tokens[position] == ".")
				{
					ReadType(mgr.root);
				}
				else
				{
					ReadProtocol(mgr);
				}
			}
			// Field types are looked up once every type is declared, from the innermost scope outwards.
			foreach (SprotoType type in structs)
			{
				foreach (SprotoField field in type.fields)
				{
					// Sproto's schema language also has binary and double, which are unknown here
					// and fail as undeclared types. A field written as integer(n) or *type(key)
					// fails to parse here.
					if (field.typeName == "integer" || field.typeName == "boolean" || field.typeName == "string")
					{
						continue;
					}
					for (SprotoType scope = type; scope != null && field.type == null; scope = scope.parent)
					{
						scope.types.TryGetValue(field.typeName, out field.type);
					}
					if (field.type == null)
					{
						throw Error(field.line, "type " + field.typeName + " of field " + field.name + " is not declared");
					}
				}
				type.fields.Sort((a, b) => a.tag.CompareTo(b.tag));
			}
			return mgr;
		}

		// .name { fields and nested types }
		private void ReadType(SprotoType scope)
		{
			Expect(".");
			string name = Name();
			if (scope.types.ContainsKey(name))
			{
				throw Error(Line, "type " + name + " is declared twice");
			}
			SprotoType type = new SprotoType();
			type.name = scope.name == null ? name : scope.name + "." + name;
			type.parent = scope;
			scope.types.Add(name, type);
			ReadStruct(type);
		}

		private void ReadStruct(SprotoType type)
		{
			structs.Add(type);
			Expect("{");
			while (Peek() != "}")
			{
				if (Peek() == ".")
				{
					ReadType(type);
					continue;
				}
				SprotoField field = new SprotoField();
				field.name = Name();
				field.line = Line;
				field.tag = Tag();
				Expect(":");
				field.array = Peek() == "*";
				if (field.array)
				{
					position++;
				}
				field.typeName = Name();
				if (type.fields.Exists(f => f.name == field.name))
				{
					throw Error(field.line, "field " + field.name + " is declared twice");
				}
				if (type.fields.Exists(f => f.tag == field.tag))
				{
					throw Error(field.line, "tag " + field.tag + " is used twice");
				}
				type.fields.Add(field);
			}
			position++;
		}

		// name tag { request {...} response {...} }, where either block may be missing.
		private void ReadProtocol(SprotoMgr mgr)
		{
			SprotoProtocol protocol = new SprotoProtocol();
			protocol.name = Name();
			protocol.tag = Tag();
			if (mgr.protocols.ContainsKey(protocol.name))
			{
				throw Error(Line, "protocol " + protocol.name + " is declared twice");
			}
			if (mgr.protocolTags.ContainsKey(protocol.tag))
			{
				throw Error(Line, "protocol tag " + protocol.tag + " is used twice");
			}
			mgr.protocols.Add(protocol.name, protocol);
			mgr.protocolTags.Add(protocol.tag, protocol);
			Expect("{");
			while (Peek() != "}")
			{
				string block = Next();
				SprotoType type = new SprotoType();
				type.name = protocol.name + "." + block;
				type.parent = mgr.root;
				if (block == "request")
				{
					protocol.request = type;
				}
				else if (block == "response")
				{
					protocol.response = type;
				}
				else
				{
					throw Error(Line, "request or response expected, not " + block);
				}
				ReadStruct(type);
			}
			position++;
		}

		// The line of the token read last.
		private int Line
		{
			get
			{
				return lines[position - 1];
			}
		}

		private string Peek()
		{
			if (position == tokens.Count)
			{
				throw Error(lines[position - 1], "the schema ends too soon");
			}
			return tokens[position];
		}

		private string Next()
		{
			string token = Peek();
			position++;
			return token;
		}

		private void Expect(string token)
		{
			string next = Next();
			if (next != token)
			{
				throw Error(Line, token + " expected, not " + next);
			}
		}

		private string Name()
		{
			string next = Next();
			if (!Regex.IsMatch(next, @"^[A-Za-z_]\w*$"))
			{
				throw Error(Line, "a name expected, not " + next);
			}
			return next;
		}

		private int Tag()
		{
			int tag;
			string next = Next();
			if (!int.TryParse(next, out tag))
			{
				throw Error(Line, "a tag expected, not " + next);
			}
			return tag;
		}

		private static SprotoException Error(int line, string message)
		{
			return new SprotoException("line " + line + ": " + message);
		}
	}

	// 0-packing: each 8-byte group as a bit mask of its non-zero bytes and those bytes; a full group
	// starts a run of groups copied as they are, while the groups after it are full or nearly full.
	internal static class Packing
	{
		public static byte[] Pack(byte[] source)
		{
			byte[] padded = new byte[(source.Length + 7) / 8 * 8];
			source.CopyTo(padded, 0);
			List<byte> packed = new List<byte>();
			for (int group = 0; group < padded.Length; group += 8)
			{
				if (NonZero(padded, group) == 8)
				{
					int run = 1;
					while (run < 256 && group + run * 8 < padded.Length && NonZero(padded, group + run * 8) >= 6)
					{
						run++;
					}
					packed.Add(0xFF);
					packed.Add((byte)(run - 1));
					packed.AddRange(new ArraySegment<byte>(padded, group, run * 8));
					group += (run - 1) * 8;
					continue;
				}
				int tagAt = packed.Count;
				packed.Add(0);
				for (int i = 0; i < 8; i++)
				{
					if (padded[group + i] != 0)
					{
						packed[tagAt] |= (byte)(1 << i);
						packed.Add(padded[group + i]);
					}
				}
			}
			return packed.ToArray();
		}

		// The padding stays.
		public static byte[] Unpack(byte[] packed)
		{
			List<byte> bytes = new List<byte>();
			for (int i = 0; i < packed.Length;)
			{
				int tag = packed[i++];
				if (tag == 0xFF)
				{
					int size = (packed[i] + 1) * 8;
					bytes.AddRange(new ArraySegment<byte>(packed, i + 1, size));
					i += 1 + size;
					continue;
				}
				for (int bit = 0; bit < 8; bit++)
				{
					bytes.Add((tag & (1 << bit)) != 0 ? packed[i++] : (byte)0);
				}
			}
			return bytes.ToArray();
		}

		private static int NonZero(byte[] bytes, int group)
		{
			int count = 0;
			for (int i = group; i < group + 8; i++)
			{
				if (bytes[i] != 0)
				{
					count++;
				}
			}
			return count;
		}
	}

	public class RpcMessage
	{
		public bool isRequest;
		public string name;
		public long session;
		public Dictionary<string, object> body;
	}

	// One side of the RPC: it answers the host schema's protocols and calls the attached schema's.
	// Every header is the host schema's .package.
	public class SprotoRpc
	{
		private SprotoMgr host;
		private SprotoMgr attach;
		private SprotoType package;
		private Dictionary<long, SprotoProtocol> sessions = new Dictionary<long, SprotoProtocol>();

		public SprotoRpc(SprotoMgr host, SprotoMgr attach)
		{
			this.host = host;
			this.attach = attach;
			package = host.root.types["package"];
		}

		// A request of the attached schema; its response is awaited under session.
		public byte[] Request(string proto, Dictionary<string, object> args, long session)
		{
			SprotoProtocol protocol = attach.Protocol(proto);
			byte[] message = Message(new Dictionary<string, object> { { "type", (long)protocol.tag }, { "session", session } }, protocol.request, args);
			sessions[session] = protocol;
			return message;
		}

		// The answer to a request of the host schema.
		public byte[] Response(string proto, Dictionary<string, object> result, long session)
		{
			return Message(new Dictionary<string, object> { { "session", session } }, host.Protocol(proto).response, result);
		}

		// A request of the host schema, or the response to a session that a Request waits on.
		public RpcMessage Dispatch(byte[] data)
		{
			byte[] bytes = Packing.Unpack(data);
			int offset = 0;
			Dictionary<string, object> header = package.Decode(bytes, ref offset);
			RpcMessage message = new RpcMessage();
			object type, session;
			if (header.TryGetValue("session", out session))
			{
				message.session = (long)session;
			}
			SprotoProtocol protocol;
			SprotoType body;
			if (header.TryGetValue("type", out type))
			{
				if (!host.protocolTags.TryGetValue((long)type, out protocol))
				{
					throw new SprotoException("protocol tag " + type + " is not declared");
				}
				message.isRequest = true;
				body = protocol.request;
			}
			else
			{
				if (!sessions.Remove(message.session, out protocol))
				{
					throw new SprotoException("no request waits on session " + message.session);
				}
				body = protocol.response;
			}
			message.name = protocol.name;
			message.body = body == null ? new Dictionary<string, object>() : body.Decode(bytes, ref offset);
			return message;
		}

		private byte[] Message(Dictionary<string, object> header, SprotoType bodyType, Dictionary<string, object> body)
		{
			List<byte> bytes = new List<byte>(package.Encode(header));
			if (bodyType != null)
			{
				bytes.AddRange(bodyType.Encode(body));
			}
			return Packing.Pack(bytes.ToArray());
		}
	}
}
