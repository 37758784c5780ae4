/*
 * Shows frames per second in the Text on the same object, refreshed every half second of real time
 * and coloured red below 30. The object only stays active in debug builds.
 */
using UnityEngine;
using UnityEngine.UI;

namespace UnityStandardAssets.Utility
{
    [RequireComponent(typeof (Text))]
    public class FPSCounter : MonoBehaviour
    {
        const float fpsMeasurePeriod = 0.5f;
        private int m_FpsAccumulator = 0;
        private float m_FpsNextPeriod = 0;
        private int m_CurrentFps;
        const string display = "{0} FPS";
        private Text m_Text;


        // Start is called before the first frame update
        void Awake()
        {
            // Deactivating the object in non-debug builds also stops its Update, so the counter
            // does no work there.
            gameObject.SetActive(Debug.isDebugBuild);
        }

        void Start()
        {
            m_FpsNextPeriod = Time.realtimeSinceStartup + fpsMeasurePeriod;

            m_Text = GetComponent<Text>();
        }


        // Update is called once per frame
        void Update()
        {
            // measure average frames per second
            m_FpsAccumulator++;
            if (Time.realtimeSinceStartup > m_FpsNextPeriod)
            {
                // Frames counted in one 0.5 second period are divided by 0.5, so 24 frames gives
                // 48 FPS.
                m_CurrentFps = (int) (m_FpsAccumulator/fpsMeasurePeriod);
                m_FpsAccumulator = 0;
                // The next deadline is advanced from the previous one rather than from now, so
                // periods do not drift. After a long stall the deadline lags behind, and the
                // following frames each close a period.
                m_FpsNextPeriod += fpsMeasurePeriod;
                m_Text.color = m_CurrentFps < 30 ? Color.red : Color.white;
                m_Text.text = string.Format(display, m_CurrentFps);
            }
        }
    }
}
