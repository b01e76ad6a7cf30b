/// <summary>Types of the room messages (MessageData.message); SitOutCheckBox knows it as MessageType.</summary>
public enum IncommingMessage
{
    hello
}
