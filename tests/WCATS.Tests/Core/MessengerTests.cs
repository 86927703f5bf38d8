/*
 * Checks Messenger delivery. A message reaches handlers registered for its exact type and token,
 * and reaches handlers registered for a base type only if they opted in to derived types.
 * Unregister stops delivery, either for one action or for a whole recipient.
 */
using System.Collections.Generic;
using WCATSWPF.Common.Mvvm;

namespace WCATS.Tests.Core
{
    public class MessengerTests
    {
        private class Entry { public string Text; }
        private class DerivedEntry : Entry { }

        [Fact]
        public void MessagesReachTheRecipientsOfTheirTypeAndTokenUntilTheyUnregister()
        {
            var messenger = new Messenger();
            var got = new List<string>();
            object a = new object(), b = new object();
            System.Action<Entry> onA = e => got.Add("a:" + e.Text);
            messenger.Register(a, "DoubleClick", onA);
            messenger.Register<Entry>(b, "Other", e => got.Add("b:" + e.Text));
            messenger.Register<Entry>(b, null, true, e => got.Add("b-inherited:" + e.Text));

            // Trace of the sends below: 1 reaches a. 2 is derived, and a did not opt in. 3 has no
            // token and reaches b's null-token handler. The string matches no type. 4 comes after
            // a unregistered, and 5 and 6 come after every handler of b was removed.
            messenger.Send(new Entry { Text = "1" }, "DoubleClick");
            messenger.Send(new DerivedEntry { Text = "2" }, "DoubleClick");
            messenger.Send(new DerivedEntry { Text = "3" });
            messenger.Send("not an entry", "DoubleClick");
            messenger.Unregister<Entry>(a, "DoubleClick", onA);
            messenger.Send(new Entry { Text = "4" }, "DoubleClick");
            messenger.Unregister(b);
            messenger.Send(new DerivedEntry { Text = "5" });
            messenger.Send(new Entry { Text = "6" }, "Other");

            Assert.Equal(new[] { "a:1", "b-inherited:3" }, got);
        }

        [Fact]
        public void ATargetTypeLimitsTheRecipients()
        {
            var messenger = new Messenger();
            var got = new List<string>();
            messenger.Register<string>("a recipient string", null, false, s => got.Add("string recipient"));
            messenger.Register<string>(new object(), null, false, s => got.Add("object recipient"));
            // With a target type, only recipients of that type get the message, so the plain
            // object is skipped.
            messenger.Send("m", typeof(string), null);
            Assert.Equal(new[] { "string recipient" }, got);
        }
    }
}
