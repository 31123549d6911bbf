/*
 * Voices the player character during a run: it finds the character, waits one second, plays the
 * start clip and reports an achievement, then each LateUpdate plays one death clip and one jump
 * clip per jump. With no character in the scene it instead plays its own AudioSource in the
 * character-select state and disables itself.
 */
using UnityEngine;
using System.Collections;



public class UnityChanVoice : MonoBehaviour 
{
	public AudioClip[] jump;
	public AudioClip[] die;
	public AudioClip highscore;
    public AudioClip startRun;
	
	private PlayerCharacter _pc = null;
    private bool _playedJump = false;
    private bool _playedDie = false;
    private bool started = false;
	
	private float _jumpTimer = 0;

	IEnumerator Start () 
	{
        GameObject pc = GameObject.Find("PlayerCharacter");
        if(pc == null)
        {
            if (Application.loadedLevelName == "StageSelect")
            {
                if (GameObject.Find("STAGESELECT").GetComponent<StageSelect>().State == StageSelect.StageState.CharacterSelect)
                {
                    GetComponent<AudioSource>().Play();
                }
            }
            enabled = false;
            yield return null;
            yield break;
        }
		_pc = pc.GetComponent<PlayerCharacter>();
        GameObject.Find("HighscoreText").GetComponent<AudioSource>().clip = highscore;
		 
		yield return new WaitForSeconds(1);
		GetComponent<AudioSource>().PlayOneShot(startRun);
        // Until this is set LateUpdate returns at once, so nothing plays during the one-second
        // wait.
        started = true;
        
		SocialManager.ReportAchievement("achievement_unitychan");
	}
	
	private void LateUpdate()
	{
        if (started)
        {
            if (!_playedDie && !_pc.alive)
            {
                // Integer Random.Range excludes its upper bound, picking index 0 to 2, so die and
                // jump each need at least three clips.
                GetComponent<AudioSource>().PlayOneShot(die[Random.Range(0, 3)]);
                _playedDie = true;
            }
        }
        else
        {
            return;
        }
        if (!BlockManager.Instance.started && !_pc.alive)
        {
            return;
        }

        if (!_playedJump &&_pc._jumping)
        {
           
            GetComponent<AudioSource>().PlayOneShot(jump[Random.Range(0, 3)]);
            print("play jump");
            _playedJump = true;
        }
        else if(_playedJump)
        {
            // The timer runs from the jump clip; the flag clears only on a grounded frame after
            // 0.5 s, so a landing at 0.3 s re-arms the clip at the first grounded frame past 0.5
            // s.
            _jumpTimer += Time.deltaTime;
            if (_jumpTimer >= 0.5f && _pc._grounded)
            {
                _jumpTimer = 0;
                _playedJump = false;
            }
        }
		
	}
}
