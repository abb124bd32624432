/// <summary>
/// Names three audio kinds as enum values: Launch, Button and Breake.
/// </summary>
public enum AudioType
{
  Launch,
  Button,
  Breake,  
}
