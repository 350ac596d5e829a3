// Stand-in for the PACS image viewer: its end of the two-way channel. The client's WCF proxy
// (DuplexChannelFactory<IRisExternalCommunication> over net.tcp) connects here. The client's requests
// (Connect, DoExternalAction) are answered each on its own thread; the viewer's own requests
// (DoRisAction) go to the connected client and wait for the reply that relates to them. Messages are
// handled one level below the service model, so that a reply to the viewer's request is never taken
// for a new request.
using System;
using System.Collections.Concurrent;
using System.Runtime.Serialization;
using System.ServiceModel;
using System.ServiceModel.Channels;
using System.Threading;
using System.Threading.Tasks;
using System.Xml;
using Velneto.LandeTor.Lib;

namespace PACSViewer
{
    public class ViewerChannel
    {
        private const string NS = "http://tempuri.org/";
        private const string CONTRACT = NS + "IRisExternalCommunication/";
        private static readonly TimeSpan CallTimeout = TimeSpan.FromMinutes(2);

        private readonly NetTcpBinding mBinding;
        private readonly Func<RisExternalMessage, object> mHandler;
        private readonly ConcurrentDictionary<string, TaskCompletionSource<Message>> mPending = new ConcurrentDictionary<string, TaskCompletionSource<Message>>();
        private IChannelListener<IDuplexSessionChannel> mListener;
        private volatile IDuplexSessionChannel mClient;

        /// <summary>Raised when a client has called Connect.</summary>
        public event EventHandler Connected;

        /// <summary>Raised when the connected client's session ends.</summary>
        public event EventHandler Disconnected;

        /// <summary>Raised once a request has been answered.</summary>
        public event EventHandler Answered;

        /// <summary>aHandler answers each DoExternalAction; it may fill the message's out arguments.</summary>
        public ViewerChannel(Func<RisExternalMessage, object> aHandler)
        {
            mHandler = aHandler;
            mBinding = new NetTcpBinding(SecurityMode.None);
            mBinding.MaxReceivedMessageSize = int.MaxValue;
            mBinding.ReaderQuotas.MaxStringContentLength = int.MaxValue;
            mBinding.ReaderQuotas.MaxArrayLength = int.MaxValue;
        }

        public void Open(Uri aAddress)
        {
            mListener = mBinding.BuildChannelListener<IDuplexSessionChannel>(aAddress, new BindingParameterCollection());
            mListener.Open();
            new Thread(AcceptLoop) { IsBackground = true }.Start();
        }

        public void Close()
        {
            IDuplexSessionChannel wClient = mClient;
            mClient = null;
            if (wClient != null)
            {
                wClient.Abort();
            }
            if (mListener != null)
            {
                mListener.Abort();
            }
        }

        /// <summary>
        /// Sends the viewer's request to the client and returns what the client's DoRisAction
        /// returned; the message's arguments are replaced by the ones that came back.
        /// </summary>
        public object CallRis(RisExternalMessage aMessage)
        {
            IDuplexSessionChannel wClient = mClient;
            if (wClient == null)
            {
                throw new InvalidOperationException("No client is connected.");
            }
            Message wRequest = Message.CreateMessage(wClient.GetProperty<MessageVersion>() ?? mBinding.MessageVersion, CONTRACT + "DoRisAction",
                new Body("DoRisAction", w => Serializer(typeof(RisExternalMessage), "msg").WriteObject(w, aMessage)));
            UniqueId wId = new UniqueId();
            wRequest.Headers.MessageId = wId;
            wRequest.Headers.ReplyTo = new EndpointAddress(EndpointAddress.AnonymousUri);
            TaskCompletionSource<Message> wWaiting = new TaskCompletionSource<Message>();
            mPending[wId.ToString()] = wWaiting;
            try
            {
                wClient.Send(wRequest, CallTimeout);
                if (!wWaiting.Task.Wait(CallTimeout))
                {
                    throw new TimeoutException("The client did not answer " + aMessage.MethodName);
                }
            }
            finally
            {
                TaskCompletionSource<Message> wGone;
                mPending.TryRemove(wId.ToString(), out wGone);
            }
            Message wReply = wWaiting.Task.Result;
            if (wReply.IsFault)
            {
                throw new FaultException(MessageFault.CreateFault(wReply, int.MaxValue), wReply.Headers.Action);
            }
            using (XmlDictionaryReader wReader = wReply.GetReaderAtBodyContents())
            {
                wReader.ReadStartElement("DoRisActionResponse", NS);
                object wResult = Serializer(typeof(object), "DoRisActionResult").ReadObject(wReader);
                RisExternalMessage wBack = (RisExternalMessage)Serializer(typeof(RisExternalMessage), "msg").ReadObject(wReader);
                aMessage.MethodArgs = wBack.MethodArgs;
                return wResult;
            }
        }

        private void AcceptLoop()
        {
            while (mListener.State == CommunicationState.Opened)
            {
                IDuplexSessionChannel wChannel;
                try
                {
                    wChannel = mListener.AcceptChannel(TimeSpan.FromDays(1));
                    if (wChannel == null)
                    {
                        return;
                    }
                    wChannel.Open();
                }
                catch (TimeoutException)
                {
                    continue;
                }
                catch (Exception ex) when (ex is CommunicationException || ex is ObjectDisposedException)
                {
                    return;
                }
                new Thread(() => ReceiveLoop(wChannel)) { IsBackground = true }.Start();
            }
        }

        private void ReceiveLoop(IDuplexSessionChannel aChannel)
        {
            try
            {
                while (true)
                {
                    Message wMessage;
                    if (!aChannel.TryReceive(TimeSpan.FromMinutes(10), out wMessage))
                    {
                        continue;
                    }
                    if (wMessage == null)
                    {
                        break;
                    }
                    TaskCompletionSource<Message> wWaiting;
                    if (wMessage.Headers.RelatesTo != null && mPending.TryGetValue(wMessage.Headers.RelatesTo.ToString(), out wWaiting))
                    {
                        wWaiting.TrySetResult(wMessage);
                    }
                    else
                    {
                        ThreadPool.QueueUserWorkItem(_ => Answer(aChannel, wMessage));
                    }
                }
            }
            catch (Exception ex) when (ex is CommunicationException || ex is TimeoutException || ex is ObjectDisposedException)
            {
                // the client went away
            }
            aChannel.Abort();
            if (mClient == aChannel)
            {
                mClient = null;
                EventHandler wHandler = Disconnected;
                if (wHandler != null)
                {
                    wHandler(this, EventArgs.Empty);
                }
            }
        }

        private void Answer(IDuplexSessionChannel aChannel, Message aRequest)
        {
            string wAction = aRequest.Headers.Action;
            Message wReply;
            try
            {
                if (wAction == CONTRACT + "Connect")
                {
                    mClient = aChannel;
                    wReply = Message.CreateMessage(aRequest.Version, CONTRACT + "ConnectResponse", new Body("ConnectResponse", null));
                    EventHandler wHandler = Connected;
                    if (wHandler != null)
                    {
                        wHandler(this, EventArgs.Empty);
                    }
                }
                else if (wAction == CONTRACT + "DoExternalAction")
                {
                    RisExternalMessage wMessage;
                    using (XmlDictionaryReader wReader = aRequest.GetReaderAtBodyContents())
                    {
                        wReader.ReadStartElement("DoExternalAction", NS);
                        wMessage = (RisExternalMessage)Serializer(typeof(RisExternalMessage), "aMessage").ReadObject(wReader);
                    }
                    object wResult = mHandler(wMessage);
                    wReply = Message.CreateMessage(aRequest.Version, CONTRACT + "DoExternalActionResponse", new Body("DoExternalActionResponse", w =>
                    {
                        Serializer(typeof(object), "DoExternalActionResult").WriteObject(w, wResult);
                        Serializer(typeof(RisExternalMessage), "aMessage").WriteObject(w, wMessage);
                    }));
                }
                else
                {
                    throw new ActionNotSupportedException("The viewer has no operation " + wAction);
                }
            }
            catch (Exception ex)
            {
                // As a service answers a failed operation: with a fault that carries the reason.
                MessageFault wFault = MessageFault.CreateFault(FaultCode.CreateReceiverFaultCode("InternalServiceFault", NS), ex.GetType().FullName + ": " + ex.Message);
                wReply = Message.CreateMessage(aRequest.Version, wFault, "http://www.w3.org/2005/08/addressing/soap/fault");
            }
            wReply.Headers.RelatesTo = aRequest.Headers.MessageId;
            try
            {
                aChannel.Send(wReply, CallTimeout);
            }
            catch (Exception ex) when (ex is CommunicationException || ex is TimeoutException || ex is ObjectDisposedException)
            {
                // the client went away meanwhile
            }
            EventHandler wAnswered = Answered;
            if (wAnswered != null)
            {
                wAnswered(this, EventArgs.Empty);
            }
        }

        private static DataContractSerializer Serializer(Type aType, string aName)
        {
            return new DataContractSerializer(aType, aName, NS, new Type[] { typeof(object[]), typeof(bool[]), typeof(RisExternalMessage) });
        }

        /// <summary>A message body: one element in the contract's namespace, around the given parts.</summary>
        private class Body : BodyWriter
        {
            private readonly string mName;
            private readonly Action<XmlDictionaryWriter> mParts;

            public Body(string aName, Action<XmlDictionaryWriter> aParts)
                : base(true)
            {
                mName = aName;
                mParts = aParts;
            }

            protected override void OnWriteBodyContents(XmlDictionaryWriter aWriter)
            {
                aWriter.WriteStartElement(mName, NS);
                if (mParts != null)
                {
                    mParts(aWriter);
                }
                aWriter.WriteEndElement();
            }
        }
    }
}
