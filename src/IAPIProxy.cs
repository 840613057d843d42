/*
 * Contract for a proxy that lists its actions and receives reported ones.
 */
using System.Collections.Generic;

public interface IAPIProxy
{
    List<string> interestedActions { get; }
    int instanceId { get; set; }

    void Start();
    void ReportAction(string actionName, BuildPlatform platform, params object[] args);
}
