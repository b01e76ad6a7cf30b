/// <summary>Types of the room messages (MessageData.message), such as the hello that SitOutCheckBox waits for.</summary>
public enum IncommingMessage
{
    hello
}
