using System;
using System.ServiceModel;
using System.ServiceModel.Channels;
using System.Web;

namespace Calranex.ClickToCall.ServiceModel
{
    /// <summary>
    /// The REST endpoint http://localhost:22222/REST/Phone takes raw messages: the endpoint has no
    /// web behaviour, so every request reaches Phone whatever its action.
    /// </summary>
    [ServiceContract]
    public interface IClickToCallRESTService
    {
        [OperationContract(Action = "*", ReplyAction = "*")]
        Message Phone(Message request);
    }

    /// <summary>
    /// Takes the number from the query (Phone?number=...) and raises RestEventsManager.RestMakeCall
    /// with it.
    /// </summary>
    public class ClickToCallRESTService : IClickToCallRESTService
    {
        public Message Phone(Message request)
        {
            string dialString = null;
            object property;
            if (request.Properties.TryGetValue(HttpRequestMessageProperty.Name, out property))
                dialString = HttpUtility.ParseQueryString(((HttpRequestMessageProperty)property).QueryString)["number"];
            string answer;
            if (string.IsNullOrEmpty(dialString))
                answer = "no number";
            else
            {
                RestEventsManager.Instance.OnRestMakeCall(dialString.Trim());
                answer = "calling " + dialString.Trim();
            }
            return Message.CreateMessage(MessageVersion.None, "*", answer);
        }
    }

    /// <summary>Hands the REST requests on to the tray program.</summary>
    public class RestEventsManager
    {
        private static readonly RestEventsManager instance = new RestEventsManager();

        public static RestEventsManager Instance
        {
            get { return instance; }
        }

        public event EventHandler<RestMakeCallEventArgs> RestMakeCall;

        public void OnRestMakeCall(string dialString)
        {
            EventHandler<RestMakeCallEventArgs> handler = RestMakeCall;
            if (handler != null)
                handler(this, new RestMakeCallEventArgs(dialString));
        }

        public class RestMakeCallEventArgs : EventArgs
        {
            public RestMakeCallEventArgs(string dialString)
            {
                DialString = dialString;
            }

            public string DialString { get; private set; }
        }
    }
}
