using UnityEngine;

/// <summary>
/// The size of the parallax snapshots, which ParalaxManager reads back into sprites.
/// </summary>
public class SnapshotManager : Singleton<SnapshotManager>
{
    public int m_ImageWidth = 2048;
    public int m_ImageHeight = 1024;
}
