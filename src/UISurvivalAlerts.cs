/*
 * Scrolls a timed alert across the screen when the remaining time first drops below 60, 30 or 15
 * seconds. It only runs when the level's victory condition exposes a remaining time. Otherwise
 * Start hides and disables it. Each alert also plays a delayed sound cue while the background
 * music is ducked.
 */
using System.Collections;
using System.Collections.Generic;

using DG.Tweening;

using UnityEngine;

public class UISurvivalAlerts : UIHideableElement{
	[Tooltip("0: 1min, 1: 30sec, 2: 15 sec")]
	public List<UIHideableElement> alertContents = new List<UIHideableElement>();
	public UIHideableElement background;
	public float cueDelay = .5f;
	[Tooltip("0: 1min, 1: 30sec, 2: 15 sec")]
	public List<SFXPlayer> cues = new List<SFXPlayer>();
	public float fromX = 100f;
	public float toX = -100f;
	public float scrollTime = 5f;
	
	private float oldTime;
	
	private void Start(){
		var victory = GameManager.Instance.CurrentLevelData.victoryCondition;
		
		if(victory is ITimeLimitedObjective){
			alertContents.ForEach(x => x.Hide(false));
			background.Hide(false);
			
			// Seeding with the starting time means a level that begins under a threshold fires
			// nothing for it.
			oldTime = (victory as ITimeLimitedObjective).RemainingTime;
			
			Show(false);
			
			return;
		}
		
		Hide(false);
		enabled = false;
	}
	
	private void Update(){
		// Pressing U replays the one-minute banner without its cue.
		if(Input.GetKeyDown(KeyCode.U))
			ShowAlert(alertContents[0]);
		
		var time = (GameManager.Instance.CurrentLevelData.victoryCondition as ITimeLimitedObjective).RemainingTime;
		
		// A threshold fires only on the frame where time crosses it. For example, 60.02 then 59.99
		// triggers the first alert. Because of else-if, a frame crossing two thresholds fires only
		// the higher one.
		if(oldTime >= 60f && time < 60f){
			ShowAlert(alertContents[0]);
			StartCoroutine(PlayCue(cues[0]));
		}
		else if(oldTime >= 30f && time < 30f){
			ShowAlert(alertContents[1]);
			BGMManager.Instance?.SetPitch(1.1f);
			StartCoroutine(PlayCue(cues[1]));
		}
		else if(oldTime >= 15f && time < 15f){
			ShowAlert(alertContents[2]);
			BGMManager.Instance?.SetPitch(1.25f);
			StartCoroutine(PlayCue(cues[2]));
		}
		
		oldTime = time;
	}
	
	private void ShowAlert(UIHideableElement element){
		background.Show(true, 1f);
		element.Show(false);
		
		// With the defaults, the banner moves from x 100 to x -100 over 5 seconds, which is 40
		// units per second.
		var rectTransform = element.transform as RectTransform;
		var pos = rectTransform.localPosition;
		pos.x = fromX;
		rectTransform.localPosition = pos;
		
		rectTransform
		.DOLocalMoveX(toX, scrollTime)
		.SetEase(Ease.Linear)
		.OnComplete(() => {
			element.Hide(false);
			background.Hide(true, 1f);
		});
	}
	
	private IEnumerator PlayCue(SFXPlayer cue){
		yield return new WaitForSeconds(cueDelay);
		
		// Stays 0 when there is no music manager. In that case nothing is restored afterwards.
		float oldVolume = 0f;
		
		if(BGMManager.Instance != null){
			oldVolume = BGMManager.Instance.GetVolume();
			BGMManager.Instance.SetVolume(.1f, .25f);
		}
		
		cue.Play();
		
		// Restores the music half a second after the clip ends.
		yield return new WaitForSeconds(cue.clip.length + .5f);
		
		if(BGMManager.Instance != null)
			BGMManager.Instance.SetVolume(oldVolume, .25f);
	}
}
