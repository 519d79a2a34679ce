/*
 * Builds an Android send-to intent from a mailto URI made of the collected recipients, subject and
 * body. Callers chain Make, then To, Subject and Body in any order, then Build. Recipients follow
 * "mailto:" joined by commas, and subject and body become query parameters, the first prefixed by
 * "?" and a later one by "&".
 */
using System.Collections.Generic;
using System.Linq;
using Android.Content;
using Android.Net;
using Uri = Android.Net.Uri;
using Java.Lang;

namespace Yaht3D.Android.Platform
{
    class EmailBuilder
    {
        readonly List<string> _to = new List<string>();
        private string _subject;
        private string _body;

        internal static EmailBuilder Make()
        {
            return new EmailBuilder();
        }

        internal EmailBuilder To(string recipient)
        {
            _to.Add(recipient);
            return this;
        }

        internal EmailBuilder Subject(string subject)
        {
            _subject = subject;
            return this;
        }

        internal EmailBuilder Body(string body)
        {
            // Normalizes line breaks when the body is set, so any mix of CRLF, lone CR or LF ends
            // up as CRLF; "a\rb\nc" becomes "a\r\nb\r\nc".
            _body = FixLineBreaks(body);
            return this;
        }

        internal Intent Build()
        {
            StringBuilder mailto = new StringBuilder();
            mailto.Append("mailto:");

            AddRecipients(mailto, _to);
            var hasQueryParameters = false;
            // The flag is threaded through both calls, so an empty subject lets the body take the
            // "?" prefix instead of "&".
            hasQueryParameters = AddQueryParameter(mailto, "subject", _subject, hasQueryParameters);
            hasQueryParameters = AddQueryParameter(mailto, "body", _body, hasQueryParameters);

            Uri uri = Uri.Parse(mailto.ToString());

            return new Intent(Intent.ActionSendto, uri);
        }

        private bool AddQueryParameter(StringBuilder mailto, string field, string value, bool hasQueryParameters)
        {
            var newHasQueryParameters = hasQueryParameters;
            if (!string.IsNullOrEmpty(value))
            {
                mailto.Append(hasQueryParameters ? "&" : "?")
                    .Append(field)
                    .Append("=")
                    .Append(Uri.Encode(value));

                newHasQueryParameters = true;
            }

            return newHasQueryParameters;
        }

        private void AddRecipients(StringBuilder mailto, List<string> recipients)
        {
            if (recipients != null && recipients.Any())
            {
                foreach (var recipient in recipients)
                {
                    // Splitting at the last '@' encodes only the local part and domain, keeping
                    // the separator literal; a recipient with no '@' gives -1 and Substring
                    // throws.
                    var lastAtIndex = recipient.LastIndexOf('@');
                    var username = recipient.Substring(0, lastAtIndex);
                    var domain = recipient.Substring(lastAtIndex + 1);

                    var escapedRecipient = Uri.Encode(username) + "@" + Uri.Encode(domain);
                    mailto.Append(escapedRecipient).Append(",");
                }
                // Removes the trailing comma; this runs only when at least one recipient was
                // appended.
                mailto.SetLength(mailto.Length() - 1);
            }
        }

        private string FixLineBreaks(string text)
        {
            // CRLF is collapsed first, so an existing pair is not turned into two breaks by the
            // later replacements.
            return text.Replace("\r\n", "\n").Replace('\r', '\n').Replace("\n", "\r\n");
        }
    }
}
