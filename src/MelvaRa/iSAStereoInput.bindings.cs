/*
 * Contract for one input source of an SAStereo: set up through a coroutine, queried for
 * availability, playback and control support, moved through Prepare, Activate, PrepareToDeactivate
 * and Deactivate, driven by transport buttons and ticks, with playback changes reported through an
 * event.
 */
using System;
using System.Collections;
using UnityEngine;

namespace MelvaRa
{
    public interface iSAStereoInput
    {
        IEnumerator Setup(SAStereo stereo);
        bool IsAvailable();
        bool IsPlaying();
        string InputNameId();

        void Prepare();
        void Activate();
        void PrepareToDeactivate();
        void Deactivate();

        void PlayPauseButtonPressed();
        void SkipBackButtonPressed();
        void SkipNextButtonPressed();

        void Tick(float deltaTime);
        void DisplayButtonPressed();
        void ApplicationPaused();
        void ApplicationResumed();
        bool RemoveAfterChange();
        
        bool SupportsControls();

        event Action<bool> OnPlaybackStateChanged;
        void Play();


    }
}
