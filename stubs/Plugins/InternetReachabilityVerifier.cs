// Stand-in for the Internet Reachability Verifier plugin (asset store): it reports a status that follows
// Application.internetReachability, and that the host or a test may set.
using UnityEngine;

public class InternetReachabilityVerifier : MonoBehaviour
{
    public enum Status { Offline, PendingVerification, Error, Mismatch, NetVerified }

    public static InternetReachabilityVerifier Instance { get; private set; }

    private Status? m_Status;

    public Status status
    {
        get
        {
            if (m_Status.HasValue) return m_Status.Value;
            return Application.internetReachability == NetworkReachability.NotReachable ? Status.Offline : Status.NetVerified;
        }
        set { m_Status = value; }
    }

    private void Awake() { Instance = this; }
    private void OnDestroy() { if (Instance == this) Instance = null; }
}
