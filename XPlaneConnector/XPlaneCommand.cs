namespace XPlaneConnector
{
    /// <summary>One simulator command: its path and a short description.</summary>
    public class XPlaneCommand
    {
        public XPlaneCommand(string command, string description)
        {
            Command = command;
            Description = description;
        }

        public string Command { get; }
        public string Description { get; }
    }
}
