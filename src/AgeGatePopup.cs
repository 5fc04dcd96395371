/*
 * Shows a grown-ups gate: three random digits from 1 to 9 are written out as localized words, and
 * the player must tap the same digits in order on a keypad. Entered digits are kept in a four-slot
 * array where 0 marks an empty slot. A wrong entry or one that is too long clears the slots, and a
 * match closes the window. LoadPopup stores a static callback before the window opens. That
 * callback is called once, with true on success or false on close or back, and is then cleared.
 */
using UnityEngine;
using UnityEngine.UI;
using TMPro;
using DRAVATRO_LayerWindow;
using DaltaZo;

public class AgeGatePopup : Window
{
    [Header("Grown Up Popup")]
    public TextMeshProUGUI m_Instruction;
    public TextMeshProUGUI m_ValueLabel;

    [Header("Localization")]
    public TextMeshProUGUI m_TitleLabel;

    static AgeGatePopup.Callback m_CallbackComplete;
    /// <summary>
    /// Zero means an empty slot, so entered digits must be 1 to 9. The fourth slot only exists to
    /// catch an entry that is too long.
    /// </summary>
    int[] m_Values = new int[4];
    int[] m_Random = new int[3];

    public delegate void Callback(bool i_Success);

    protected override void Awake()
    {
        base.Awake();

        m_TitleLabel.text = Singleton<LocalizationManager>.Instance.GetString(LocID.id_GrownUps_Title);
        SetupRandom();
        Setup();
    }

    void OnDestroy()
    {
    }
    void SetupRandom()
    {
        // Random.Range with int arguments excludes the maximum, so each digit is 1 to 9.
        m_Random[0] = Random.Range(1, 10);
        m_Random[1] = Random.Range(1, 10);
        m_Random[2] = Random.Range(1, 10);

        m_Instruction.text = Singleton<LocalizationManager>.Instance.GetString(LocID.id_GrownUps_Instruction);
        m_Instruction.text += "\n";
        m_Instruction.text += "<#684694FF> " + GetNumberName(m_Random[0]);
        m_Instruction.text += ", " +GetNumberName(m_Random[1]);
        m_Instruction.text += " & " + GetNumberName(m_Random[2]) + "</color>";
    }

    void Setup()
    {
        m_Values[0] = 0;
        m_Values[1] = 0;
        m_Values[2] = 0;
        m_Values[3] = 0;
        ShowValues();
    }

    void ShowValues()
    {
        m_ValueLabel.text = string.Empty;
        foreach (int i in m_Values)
        {
            if (i != 0)
            m_ValueLabel.text += i.ToString();
        }
    }

    string GetNumberName(int num)
    {
        // The lookup key is built from the digit, e.g. 7 gives "id_GrownUps_7".
        return Singleton<LocalizationManager>.Instance.GetString("id_GrownUps_" + num);
    }

    int GetFirstEmptySlot()
    {
        for(int i = 0; i<m_Values.Length; ++i)
        {
            if (m_Values[i] == 0)
                return i;
        }
        return -1;
    }

    public void OnClickClean()
    {
        Setup();
    }

    public void OnClickClose()
    {
        Close();
        if (m_CallbackComplete != null)
        {
            m_CallbackComplete(false);
            m_CallbackComplete = null;
        }
    }

    public void OnClickAccept()
    {
        // Accept needs the fourth slot empty, e.g. tapping 3, 5, 2, 8 fails even if the first
        // three match. Fewer than three digits also fail, since a zero slot never equals a digit
        // from 1 to 9.
        if (m_Values[3] == 0)
        {
            bool success = true;
            for (int i = 0; i < m_Random.Length; ++i)
            {
                if (m_Random[i] != m_Values[i])
                {
                    success = false;
                    break;
                }
            }

            if( success )
            {
                //Trigger success
                Close();
                if (m_CallbackComplete != null)
                {
                    m_CallbackComplete(true);
                    m_CallbackComplete = null;
                }
            }
            else
            {
                //Trigger fail
                Setup();
            }
        }
        else
        {
            //Trigger fail
            Setup();
        }
    }

    public void OnClickNumber(int i_num)
    {
        int slot = GetFirstEmptySlot();
        if(slot != -1)
        {
            // Once all four slots are full, further taps are ignored until Accept or Clean resets
            // them.
            m_Values[slot] = i_num;
            ShowValues();
        }
    }

    public static bool LoadPopup(AgeGatePopup.Callback i_Callback)
	{
		if( WindowManager.IsDestroyed() == false )
		{
			m_CallbackComplete = i_Callback;
			WindowManager.Instance.AddWindow( WindowID.ID.AgeGatePopup );
			return true;
		}
		return false; 
	}

    public override bool OnBackButton()
    {
        OnClickClose();
        return true;
    }
}
