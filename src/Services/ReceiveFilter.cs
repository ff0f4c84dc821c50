/*
 * SuperSocket receive filter that splits the incoming stream into CRLF-terminated messages of the
 * form key#status#payload and turns login replies into MessagingCenter notifications. A LOGIN
 * success goes to first-login or refresh subscribers depending on Settings.IsFristLogin, while
 * LOGIN errors and CLOSE notify both failure channels. Every message is returned as a
 * StringPackageInfo, whether or not it was handled.
 */
using System.Text;
using SuperSocket.ProtoBase;
using Xamarin.Forms;

namespace BrivaFen.Services
{
    class ReceiveFilter : TerminatorReceiveFilter<StringPackageInfo>
    {
        public string tag { get; private set; } = "ReceiveFilter";

        public ReceiveFilter() : base(Encoding.UTF8.GetBytes("\r\n"))
        {

        }

        public override StringPackageInfo ResolvePackage(IBufferStream bufferStream)
        {
            string str = Encoding.UTF8.GetString(bufferStream.Buffers);
            // Fewer than three '#'-separated parts make msgParams[2] throw, and a payload
            // containing '#' is cut at its first '#'.
            string[] msgParams = str.Split('#');

            string key = msgParams[0];
            string result = msgParams[2];
            string[] param = new string[] { key, msgParams[1], result };

            switch (key)
            {
                case "LOGIN":
                    if (msgParams[1] == "success")
                    {
                        string[] arg = new string[] { result };
                        if (Settings.IsFristLogin)
                        {
                            MessagingCenter.Send<ReceiveFilter, string[]>(this, "LoginSuccess", arg);
                        }
                        else
                        {
                            MessagingCenter.Send<ReceiveFilter, string[]>(this, "UpdateUserDataSuccess", arg);
                        }
                    }

                    // Both failure messages are sent, so a page listening for either a login or a
                    // data refresh sees the error.
                    if (msgParams[1] == "error")
                    {
                        string[] arg = new string[] { result };
                        MessagingCenter.Send<ReceiveFilter, string[]>(this, "LoginFail", arg);
                        MessagingCenter.Send<ReceiveFilter, string[]>(this, "UpdateUserDataFail", arg);
                    }
                    break;

                case "CLOSE":
                    {
                        string[] arg = new string[] { result };
                        MessagingCenter.Send<ReceiveFilter, string[]>(this, "LoginFail", arg);
                        MessagingCenter.Send<ReceiveFilter, string[]>(this, "UpdateUserDataFail", arg);
                    }
                    break;
            }

            return new StringPackageInfo(key, result, param);
        }
    }
}
