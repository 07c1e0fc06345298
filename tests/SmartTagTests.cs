/*
 * Asks the person-name smart tag action for its verb captions for a contact name under a given
 * Office host, then invokes one verb and checks the call the tray receives. Numbers fill the first
 * verbs, unused number verbs get empty captions, and the last verb is "Edit and Call...".
 */
using System;
using System.Linq;
using Calranex.ClickToCall.Addins.PersonName;
using Calranex.ClickToCall.ClickToCall;
using Xunit;

namespace ClickToCall.Tests
{
    /// <summary>The person-name smart tag (005) on the address book of stubs/Redemption.</summary>
    [Collection("Services")]
    public class SmartTagTests
    {
        private const string Host = "Word.Application.14";
        private readonly CallManagerFixture services;

        public SmartTagTests(CallManagerFixture services)
        {
            this.services = services;
        }

        private static string[] Captions(SmartTagAction action, string application, string name)
        {
            // Verbs are numbered from 1 up to the count for the first smart tag name. Each caption
            // is requested under LCID 1033, with the name as the tagged text.
            return Enumerable.Range(1, action.get_VerbCount(action.get_SmartTagName(1)))
                .Select(verb => action.get_VerbCaptionFromID2(verb, application, 1033, null, name, null, null)).ToArray();
        }

        [Fact]
        public void CaptionsComeFromTheAddressBookAndAVerbCalls()
        {
            var action = new SmartTagAction();
            string[] captions = Captions(action, Host, "Bob Stone");
            // There are 13 verbs: twelve number slots, of which this contact fills two, then the
            // edit verb.
            Assert.Equal(13, captions.Length);
            Assert.Equal("Call Assistant (555 0111)", captions[0]);
            Assert.Equal("Call Business (555 0110)", captions[1]);
            Assert.All(captions.Skip(2).Take(10), caption => Assert.Equal("", caption));
            Assert.Equal("Edit and Call...", captions[12]);

            IpcCommandInfo call = services.CallReachingTray(() =>
            {
                // Verb 2 is "Call Business".
                try { action.InvokeVerb2(2, Host, new object(), null, "Bob Stone", null, 1033); }
                catch (ArgumentException) { }   // Mono's ReleaseComObject refuses the managed target
            });
            Assert.Equal("5550110", call.PhoneNumber);
            Assert.Equal("Call Business", call.PhoneNumberType);
            Assert.Equal("Bob Stone", call.ContactName);
        }

        [Fact]
        public void OldOfficeHostsAndUnknownNamesGetNoNumbers()
        {
            // Under the version 12 Excel host even the edit verb gets an empty caption.
            Assert.All(Captions(new SmartTagAction(), "Excel.Application.12", "Bob Stone"), caption => Assert.Equal("", caption));
            string[] unknown = Captions(new SmartTagAction(), Host, "Nobody Here");
            Assert.All(unknown.Take(12), caption => Assert.Equal("", caption));
            Assert.Equal("Edit and Call...", unknown[12]);
        }
    }
}
