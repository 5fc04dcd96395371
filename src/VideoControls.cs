/*
 * Shows video progress. VideoDuration and VideoPlayback store the values passed in, and Update
 * writes the progress fraction to the time slider and the formatted time to the text. Awake hides
 * the play button and destroys its own game object.
 */
using UnityEngine;
using UnityEngine.UI;

public class VideoControls : MonoBehaviour
{
	public GameObject m_PlayBtn;
	public GameObject m_PauseBtn;
	public Slider m_TimeSlider;
	public Slider m_SeekSlider;
	public Text m_TimeDisplay;
	public Image m_MuteIcon;
	public Sprite m_MuteOn;
	public Sprite m_MuteOff;
	public Slider m_VolumeSlider;

	private float m_Duration;
	private float m_CurrentTime;

	private bool m_IsPaused;

	private StartVideoPopup m_StartVideo;

	private static float m_PrevVolume = 1.0f;
	private float m_CurrentVolume;

	void Awake()
	{
		m_PlayBtn.SetActive(false);

		Destroy(this.gameObject);
	}

	public string TimeToString(float i_Seconds)
	{
		// For example, 125.7 seconds gives min 2 and sec 5, which returns "2:05".
		int min = Mathf.FloorToInt(i_Seconds / 60);
		int sec = Mathf.FloorToInt(i_Seconds - min * 60);

		string secText = sec.ToString();

		// Seconds are padded to two digits, but minutes are not, so 600 seconds gives "10:00".
		if ( sec < 10 )
		{
			secText = "0" + secText;
		}

		return min + ":" + secText;
	}

	public void OnSlider_Time()
	{
	}

	void Update()
	{

	   // The guard avoids dividing by zero, so nothing is shown until VideoDuration sets a
	   // non-zero length.
	   if (m_Duration != 0.0f)
	   {
		  m_TimeSlider.value = m_CurrentTime / m_Duration;
		  m_TimeDisplay.text = TimeToString(m_CurrentTime);
	   }
	}

	public bool IsPaused
	{
		get { return m_IsPaused; }
	}

	public void VideoDuration(float i_Duration)
	{
		m_Duration = i_Duration;

	}

	public void VideoPlayback(float i_CurrentTime)
	{
		m_CurrentTime = i_CurrentTime;
	}
}
