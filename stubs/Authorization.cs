// Stand-in for the program's sign-in service (SELVAROData.AAA): no sign-in happens here; the
// operator is the OS user's name until the program sets other credentials.
using System;

namespace SELVAROData.AAA
{
    public static class Authorization
    {
        public static Credentials credentials = new Credentials { username = Environment.UserName };
    }

    public class Credentials
    {
        public string username { get; set; }
    }
}
