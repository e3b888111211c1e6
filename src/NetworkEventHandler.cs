using System;

public class NetworkEventHandler
{
    public delegate void EventHandler(object sender, OnMessageReceivedEventArgs e);

    public class OnMessageReceivedEventArgs : EventArgs
    {
        public string message;
        public golf.req response;

        public OnMessageReceivedEventArgs(string message, golf.req response)
        {
            this.message = message;
            this.response = response;
        }
    }
}
