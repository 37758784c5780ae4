/*
 * Display side of the stereo: receives the input id list, the current input, display updates,
 * control enablement and playing state.
 */
using System.Collections.Generic;
using UnityEngine;

namespace MelvaRa
{
    public interface iStereoUI
    {
        void SetInputs(List<string> inputNameIds);
        void UpdateDisplay(SAStereoDisplayUpdateEventBase updateEvent);
        void SetControls(bool enableControls);
        void SetCurrentInput(iSAStereoInput input);
        void UpdatePlayingState(bool isPlaying);
    }
}
