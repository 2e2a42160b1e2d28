/*
 * Holds the server-to-client sproto schema, which declares only the .package header struct.
 */
using Sproto;

public class S2C {
	public static string s2c = @"
        .package {
	        type 0 : integer
	        session 1 : integer
	        ud 2 : string
        }";
}
