/*
 * Lets the player pick one of several fish containers and create a new profile from it, or sign in
 * instead. Start subscribes to every container's OnSelect. A selection clears all containers,
 * stores the chosen one and reveals the select button. Confirm builds a profile from that
 * container's m_Index, makes it active and reopens the profile window. Login sends two tracking
 * events and opens the login popup; on success it waits out Photon login and saving behind a busy
 * popup.
 */
using DaltaZo;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class AddPlayerWindow : DRAVATRO_LayerWindow.Window
{
    public GameObject m_SelectButton;

    /// <summary>
    /// Set only by OnFishContainerSelected, and OnClick_Confirm dereferences it, so Confirm must
    /// come after a selection; the select button appears only once one is made.
    /// </summary>
    private AddFishContainer m_SelecterContainer;
    /// <summary>
    /// Five slots by default, though the inspector can resize the array; every entry is used by
    /// Start and UnselectAll, so no slot may be empty.
    /// </summary>
    public AddFishContainer[] m_FishContainers = new AddFishContainer[5];

    private void Start()
    {
        foreach (var container in m_FishContainers)
        {
            container.OnSelect += OnFishContainerSelected;
        }
    }

    public void UnselectAll()
    {
        foreach (var container in m_FishContainers)
        {
            container.Unselect();
        }
    }

    private void OnFishContainerSelected(AddFishContainer i_Selected)
    {
        UnselectAll();

        m_SelecterContainer = i_Selected;
        m_SelectButton.SetActive(true);
    }

    public void OnClick_Back()
    {
        Close(false);
        Singleton<DRAVATRO_LayerWindow.WindowManager>.Instance.AddWindow(WindowID.ID.ProfileWindow);
    }

    public void OnClick_Confirm()
    {
        // CreateProfile returns the new profile's index, which SwitchProfile takes so the new
        // profile is active when the profile window reopens.
        int index = Singleton<ProfileManager>.Instance.CreateProfile(m_SelecterContainer.m_Index);

        Singleton<ProfileManager>.Instance.SwitchProfile(index);
        Close(false);
        Singleton<DRAVATRO_LayerWindow.WindowManager>.Instance.AddWindow(WindowID.ID.ProfileWindow);
    }

    public void OnClick_Login()
    {
        Singleton<ADMSManager>.Instance.TrackEventMobile(40, "pev1=" + Singleton<ADMSManager>.Instance.GetAppName() + ":playerselection:signin");
        Singleton<ADMSManager>.Instance.TrackEventWeb("playerselection", "signin", string.Empty);
        LoginPopup.Show(OnLoginSuccess, OnLoginCancel, false);
    }

    private void OnLoginSuccess(bool isNewUser)
    {
        // The wait runs as a coroutine while OnClick_Back returns to the profile window in the
        // same frame.
        StartCoroutine(WaitForLoginComplete());
        OnClick_Back();
    }

    private System.Collections.IEnumerator WaitForLoginComplete()
    {
        // Read once, so the popup is hidden only if this coroutine showed it.
        bool wasBusy = Singleton<PhotonManager>.Instance.IsLogginIn || Singleton<PhotonManager>.Instance.IsSaving;
        if (wasBusy)
            BusyPopup.Show();
        // Checked once per frame until neither login nor saving is in progress.
        while (Singleton<PhotonManager>.Instance.IsLogginIn || Singleton<PhotonManager>.Instance.IsSaving)
            yield return new WaitForEndOfFrame();
        if (wasBusy)
            BusyPopup.Hide(true);
        yield return null;
    }

    private void OnLoginCancel()
    {
    }

    public override bool OnBackButton()
    {
        OnClick_Back();
        return (true);
    }
}
