/*
 * Shows a player card in place of the impact icon and adds a countdown slider that a touch can end
 * early. SetupContextualMeter and ResetImpactMeter swap which of the card and icon parent is
 * visible. RunImpactMeter starts the base meter, then a coroutine drains the timer slider over the
 * meter tween's total run time. Either a new touch or the timer running out broadcasts
 * ePlayerMeterInteracted with the target player. The hide and stop overrides each kill the timer
 * tween after the base behavior.
 */
using System.Collections;
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

public class PlayerImpactMeter : SimulationImpactMeter
{
  [SerializeField] PlayerCard	m_playerCard;
  [SerializeField] GameObject	m_playerCardObj;
  [SerializeField] Slider     m_impactTimerSlider;



  protected override void SetupContextualMeter()
  {
    m_playerCardObj.SetActive(true);
    m_impactIconParent.SetActive(false);
    if(m_actionPlayer != null && m_playerCard != null)
    {
      // Falls back to "442" when the home team has no formation.
      string formationId = MonoSingleton<PlayerActionController>.Instance.PAS.GetHomeTeam().Formation != null ? MonoSingleton<PlayerActionController>.Instance.PAS.GetHomeTeam().Formation.ID : "442";
      m_playerCard.Init(m_actionPlayer.PlayerInstance, formationId, PlayerCard.Style.ListView, true);
    }
  }


  protected override void RunImpactMeter()
  {
    base.RunImpactMeter();
    StartCoroutine(ProcessPlayerFeedback());
  }


  IEnumerator ProcessPlayerFeedback()
  {
    // The wait comes before m_meterTween's duration is read, and the countdown length is based on
    // that duration.
    yield return DotNetExtensions.Frames(5);

    // For example, a 2-second tween with 3 loops gives a 6-second countdown.
    float meterTime	 = m_meterTween.Duration() * m_meterLoops;

    m_impactTimerSlider.value = 1f;

    //start slider countdown
    m_impactTimerSlider
                       .DOValue(0f, meterTime)
                       .OnComplete(()=> {
                         PMEventHandlerManager.Broadcast(eEventChannel.eInGame, eInGameChannelEvents.ePlayerMeterInteracted, new ObjectEventArgExtend {payload1 = m_targetPlayer});
                         // Stopping coroutines ends the touch loop below.
                         StopAllCoroutines();
                       });

    bool touched = false;

    while(!touched)
    {
      // Only the first touch starting this frame counts. The check runs once per frame.
      if(Input.touchCount > 0 && Input.GetTouch(0).phase == TouchPhase.Began)
      {
        touched = true;
        m_impactTimerSlider.DOKill(true);
        m_impactSlider.DOPause();
      }

      yield return null;
    }

    PMEventHandlerManager.Broadcast(eEventChannel.eInGame, eInGameChannelEvents.ePlayerMeterInteracted, new ObjectEventArgExtend {payload1 = m_targetPlayer});

    yield break;
  }

  public override void HideImpactMeter()
  {
    base.HideImpactMeter();
    //reset slider
    m_impactTimerSlider.DOKill();
  }


  public override void ResetImpactMeter()
  {
    base.ResetImpactMeter();
    if(m_playerCardObj != null)
      m_playerCardObj.SetActive(false);

    m_impactIconParent.SetActive(true);
  }


  protected override void StopSliders()
  {
    base.StopSliders();
    m_impactTimerSlider.DOKill();
  }


  public override void StopImpactMeter()
  {
    base.StopImpactMeter();
    m_impactTimerSlider.DOKill();
  }
}
