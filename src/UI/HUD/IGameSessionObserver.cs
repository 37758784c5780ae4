/*
 * Contract for HUD parts that are handed a GameSessionModel through a single setter.
 */
using com.torvinex.lang;
using com.torvinex.pangolin.config;
using com.torvinex.pangolin.model;
using com.torvinex.unityui;
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

namespace UI.HUD
{
    public interface IGameSessionObserver
    {
        void SetGameSession(GameSessionModel gameSession);
    }
}
