/*
 * Runs the block-dropping part of the tutorial scene as a singleton. It scrolls blocks and coins
 * at one shared speed, hands out one controllable block at a time from a pool, and keeps a running
 * score. Start sets up music, the intro wipe, input and the fail line, then saves the cruising
 * speed. Spawning begins only after StartUsingBlocks sets blocksInUse, either from a PlayerPrefs
 * flag at Start or by an outside call. From then on, Update spawns a block each time
 * ReadyToSpawnBlock is signalled and the fail zone is clear, adds score, and raises the speed at
 * score thresholds. Speed reaches blocks and coins only through the static velocity fields set by
 * UpdateBlockVelocities, so each change to globalVelocity is followed by that call.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class TutorialBlockManager : MonoBehaviour {

    public enum Stage { Zero, Saloon, Trip, Starfield, Mono }
    public enum GameMode { Default, Frozen }

    /// <summary>
    /// Set in Awake, read through Instance, and cleared when the application quits.
    /// </summary>
    private static TutorialBlockManager _instance;

    public Texture2D stageImage;
    public bool gameOver;
    public bool started;
    public GameObject inUseContainer;
    public GameMode mode;
    private bool _jumpBoosting;
    /// <summary>
    /// The shared scroll speed, which is negative. Faster means more negative: the score steps and
    /// jump boosts subtract from it. It is copied to TutorialBlock and Coin by
    /// UpdateBlockVelocities.
    /// </summary>
    public float globalVelocity = -1f;
    /// <summary>
    /// The cruising speed to return to after a jump boost. Score steps lower it together with
    /// globalVelocity, so a boost that ends later still lands on the raised speed.
    /// </summary>
    private float _backupGlobalVelocity = -1f;
    public GameObject activeBlock;
    public GameObject[] blocks;
    public GameObject blockPoolContainer;
    public int blocksUsedThisRound;
    private GameObject _guideLine;
    public int highScore = -1;
    public bool guideLineOn;
    public bool guideLineIBlockSpecialCase;
    public GameObject blockCollisionParticle;
    public float _time;
    public int _score;
    /// <summary>
    /// The first speed step happens once score passes 1000. For example, with the defaults,
    /// velocity drops by 0.4 and the threshold moves to 2000.
    /// </summary>
    public int scoreSpeedIncreaseThreshold = 1000;
    public int scoreIncreaseStep = 1000;
    public float scoreIncreaseSpeed = 0.4f;
    private bool _newHighScoreSet;
    public bool rateSlowed;
    /// <summary>
    /// Once score passes this, each step becomes half as large and twice as far apart: 0.2 every
    /// 2000.
    /// </summary>
    public int scoreToSlowdownRate = 6000;
    public GameObject failZoneBlock;
    private GameObject failzoneLine;
    /// <summary>
    /// In this class it is only set true, once failZoneBlock has moved left of x 10.
    /// </summary>
    public bool failZoneFree = true;
    public float failzoneX;
    public bool readyToSpawnBlock = true;
    public GameObject coinPoolContainer;
    public int coinsCollectedThisRound;
    public int coins;
    private float _coinTimer;
    public float maxTimeBeforeCoins = 20f;
    private float _timeBeforeCoins;
    public AudioClip blockActionSound, hitSound, slamSound, invalidSound, explosionSound;
    public GameObject activeBlockGameOverParticle;
    public int numberObjectsInstantiated = 0;
    private GUIText _instText;
    public bool stopMoving;
    public bool tutorialEnded;
    public bool blocksInUse;
    /// <summary>
    /// When true, Update eases globalVelocity back to _backupGlobalVelocity and clears this flag
    /// once it gets there.
    /// </summary>
    [System.NonSerialized]
    public bool speedDecreasing;


    private void Awake() {
        _instance = this;
    }

    private IEnumerator Start () {
        Time.timeScale = 1f;
        string stageName = Application.loadedLevelName;

        StartCoroutine(AudioManager.Instance.IntroThenLoopMusic());

        Time.timeScale = 1;
        StartCoroutine(GameObject.Find("INTROWIPE").GetComponent<IntroWipe>().MainGameWipe());

        started = true;
        Camera.main.GetComponent<TutorialGestureInput>().enabled = true;
        GameObject.Find("PlayerCharacter").GetComponent<TutorialPlayerCharacter>().alive = true;

        UpdateBlockVelocities();
        coins = PlayerPrefs.GetInt("Coins");

        _timeBeforeCoins = maxTimeBeforeCoins;
        if (guideLineOn) {
            _guideLine = GameObject.Find("GuideLine");
        }
        
        failzoneLine = GameObject.Find("BLOCKFAILLINE");
        if (mode == GameMode.Frozen)
            failzoneX -= 7.5f;
        failzoneLine.transform.position = new Vector3(failzoneX + 10f, 0f, 0f);

        // Captured only after the scene's velocity is final, so later boosts and easing return to
        // this value.
        _backupGlobalVelocity = globalVelocity;

        if (PlayerPrefs.GetInt("TutorialBlocksReady") == 1)
            StartUsingBlocks();

        yield return null;
    }

    /// <summary>
    /// Called from Start when the PlayerPrefs flag is 1, and also by the tutorial guide. It turns
    /// on spawning for the next Update.
    /// </summary>
    public void StartUsingBlocks() {

        LeanTween.move(failzoneLine, new Vector3(failzoneX + 0.1f, 0f, 0f), 0.5f).setEase(LeanTweenType.easeOutQuad);

        Clicker.Instance.StartGameSound();
        readyToSpawnBlock = true;
        blocksInUse = true;
    }

    public void ControlsDone() {
        globalVelocity = -0.9f;
        UpdateBlockVelocities();
    }

    public void ReadyToSpawnBlock() {
        readyToSpawnBlock = true;
        activeBlock = null;
        if (guideLineOn) {
            _guideLine.transform.position = Vector3.down * 100f;
        }
    }

    public void EndBlocks() {
        if (activeBlock != null) {
            Destroy(activeBlock);
            if (guideLineOn) {
                _guideLine.renderer.enabled = false;
            }
            activeBlock = null;
        }
        started = false;
    }

    /// <summary>
    /// The stopMoving check sits before the tutorialEnded return, so blocks and coins can still be
    /// frozen after the tutorial has ended.
    /// </summary>
    private void Update() {
        if (stopMoving) {
            globalVelocity = 0;
            UpdateBlockVelocities();
        }

        if (tutorialEnded) {
            return;
        }

        if (!blocksInUse || !started || gameOver) {
            return;
        }

        if (failZoneBlock != null) {
            if (failZoneBlock.transform.position.x < 10f) {
                failZoneFree = true;
            }
        }

        // Clearing readyToSpawnBlock means exactly one block is spawned per ReadyToSpawnBlock
        // signal.
        if (failZoneFree && readyToSpawnBlock) {
            SpawnNewBlock();
            readyToSpawnBlock = false;
        }
        
        _time += Time.deltaTime;
        // Adds 10 points for every 0.1 s, about 100 points per second. Time beyond 0.1 s in a
        // frame is dropped when the accumulator resets.
        if (_time >= 0.1f) {
            _time = 0f;
            _score += 10;
        }

        // The guide line tracks the active block 0.5 above it, or 0.5 below it in the special
        // case, at depth 0.25.
        if (activeBlock != null && guideLineOn && !guideLineIBlockSpecialCase) {
            _guideLine.transform.position = new Vector3(activeBlock.transform.position.x, activeBlock.transform.position.y + 0.5f, 0.25f);
        }
        else if (activeBlock != null && guideLineOn && guideLineIBlockSpecialCase) {
            _guideLine.transform.position = new Vector3(activeBlock.transform.position.x, activeBlock.transform.position.y - 0.5f, 0.25f);
        }

        if (!rateSlowed && _score > scoreToSlowdownRate) {
            scoreIncreaseSpeed /= 2f;
            scoreIncreaseStep *= 2;
            rateSlowed = true;
        }


        if (speedDecreasing) {
            // Example: with a backup of -1, a velocity of -3 and a frame of 0.02 s, one step adds
            // 2 × 10 × 0.02 = 0.4, giving -2.6.
            if (globalVelocity < _backupGlobalVelocity - 0.01f) {
                // Eases back toward the cruising speed, closing the gap at 10 times its size per
                // second, then snaps to it once within 0.01, short of which the steps would stall.
                globalVelocity += (_backupGlobalVelocity - globalVelocity) * 10 * Time.deltaTime;
            }
            else {
                // Reaching the cruising speed ends the boost, which lets score-based speed steps
                // run again.
                speedDecreasing = false;
                _jumpBoosting = false;
                globalVelocity = _backupGlobalVelocity;
            }
            UpdateBlockVelocities();
        }

        // Skipped while boosting. Both speeds drop together so the backup stays in line, and at
        // most one step runs per frame even if score passed several thresholds.
        if (!_jumpBoosting && _score > scoreSpeedIncreaseThreshold) {
            globalVelocity -= scoreIncreaseSpeed;
            _backupGlobalVelocity -= scoreIncreaseSpeed;
            scoreSpeedIncreaseThreshold += scoreIncreaseStep;
            UpdateBlockVelocities();
        }

    }

    public void UpdateBlockVelocities() {
        TutorialBlock.velocity = globalVelocity;
        Coin.velocity = globalVelocity;
    }

    /// <summary>
    /// It first cancels any running boost, which restores the backup and clears _jumpBoosting, so
    /// the branch below always runs. Example: -1 becomes -3, with -1 kept as the backup.
    /// </summary>
    public void JumpSpeedBoostOn() {
        InstantJumpSpeedBoostOff();
        if (!_jumpBoosting) {
            _backupGlobalVelocity = globalVelocity;
            globalVelocity -= 2;
            UpdateBlockVelocities();
            _jumpBoosting = true;
        }
    }

    /// <summary>
    /// Stops only a coroutine started under that string name on this component. The current speed
    /// is left as it is.
    /// </summary>
    public void CancelJump() {
        StopCoroutine("JumpSpeedBoostOff");
    }

    public bool JumpBoosting {
        set { _jumpBoosting = value; }
    }

    public void InstantJumpSpeedBoostOff() {
        StopCoroutine("JumpSpeedBoostOff");
        globalVelocity = _backupGlobalVelocity;
        _jumpBoosting = false;
        speedDecreasing = false;
        UpdateBlockVelocities();
    }

    /// <summary>
    /// Time scale 0.05 stretches the scaled 0.08 s wait to about 1.6 s of real time for a
    /// slow-motion beat. Then an explosion plays at the character, the character is hidden,
    /// everything stops after 2 s, and the scene reloads.
    /// </summary>
    public IEnumerator ExplodeBlocks(int explodeTarget) {
        Time.timeScale = 0.05f;
        if (guideLineOn) {
            _guideLine.renderer.enabled = false;
        }
        yield return new WaitForSeconds(0.08f);
        Time.timeScale = 1f;
        // PlayOneShot does not take over the AudioSource clip, so this does not cut off a sound
        // started by the Play helpers below.
        audio.PlayOneShot(explosionSound);

        Instantiate(activeBlockGameOverParticle, GameObject.Find("PlayerCharacter").transform.position, Quaternion.identity);
        GameObject.Find("PlayerCharacter").GetComponentInChildren<SkinnedMeshRenderer>().enabled = false;

        yield return new WaitForSeconds(2f);
        Coin.velocity = 0f;
        globalVelocity = 0f;
        UpdateBlockVelocities();

        Application.LoadLevel(Application.loadedLevel);
    }

    public void PlayBlockHitParticle(Vector3 pos) {
        blockCollisionParticle.transform.position = pos;
        blockCollisionParticle.GetComponent<ParticleSystem>().Play();
    }

    /// <summary>
    /// Picks a random index from 0 to 6, since an int Range excludes the top, and looks for a
    /// pooled block named after that type. If none is pooled, it clones a random prefab and names
    /// it after that clone's own type, so ReturnBlock can pool it under that name.
    /// </summary>
    public void SpawnNewBlock () {
        guideLineIBlockSpecialCase = false;
        blocksUsedThisRound++;
        activeBlock = null;
        Block.BlockType type = (Block.BlockType)(Random.Range(0, 7));
        string typeString = System.Enum.GetName(typeof(Block.BlockType), type) + "Block";
        Transform block = blockPoolContainer.transform.Find(typeString);

        if (block != null) {
            activeBlock = block.gameObject;
        }
        else {
            activeBlock = (GameObject)Instantiate(blocks[Random.Range(0, blocks.Length)], new Vector3(100f, 100f, 0f), Quaternion.identity);
            activeBlock.name = System.Enum.GetName(typeof(TutorialBlock.BlockType), activeBlock.GetComponent<TutorialBlock>().type) + "Block";
            numberObjectsInstantiated++;
        }

        // Moving the block under inUseContainer takes it out of the pool's direct children, so
        // Find cannot hand it out again while it is in use.
        activeBlock.transform.position = new Vector2(transform.position.x, 0);
        activeBlock.transform.parent = inUseContainer.transform;
        StartCoroutine(activeBlock.GetComponent<TutorialBlock>().InitialiseActiveBlock());
    }

    /// <summary>
    /// Putting the block back under the pool container makes it findable by name in SpawnNewBlock
    /// again.
    /// </summary>
    public void ReturnBlock(GameObject theBlock) {
        theBlock.transform.parent = blockPoolContainer.transform;
        theBlock.transform.position = blockPoolContainer.transform.position;
        theBlock.GetComponent<TutorialBlock>().ResetBlock();
    }

    /// <summary>
    /// Spawns 1 to 4 coins. After each coin, the next position shifts by -1, 0 or 1 in x and in y.
    /// </summary>
    public void SpawnNewCoinSet() {
        int number = UnityEngine.Random.Range(1, 5);
        Vector3 position = new Vector3(this.transform.position.x, UnityEngine.Random.Range(9, -7) + 0.5f, 0.27f);

        for (int i = 0; i < number; i++) {
            SpawnNewCoin(position);
            position.x += UnityEngine.Random.Range(-1, 2);
            position.y += UnityEngine.Random.Range(-1, 2);
        }

        _coinTimer = 0;
        _timeBeforeCoins = UnityEngine.Random.Range(10f, maxTimeBeforeCoins);
    }


    /// <summary>
    /// Reuses a pooled child named Coin if there is one. Otherwise it clones the scene object named
    /// Coin.
    /// </summary>
    public void SpawnNewCoin(Vector3 pos) {

        Transform coinTrans = coinPoolContainer.transform.Find("Coin");
        GameObject coin;
        if (coinTrans == null) {
            coin = (GameObject)Instantiate(GameObject.Find("Coin"), new Vector3(100f, 100f, 100f), Quaternion.identity);
            coin.name = "Coin";
            coin.transform.parent = coinPoolContainer.transform;
            numberObjectsInstantiated++;
        }
        else {
            coin = coinTrans.gameObject;
        }
        
        coin.transform.position = pos;
        coin.transform.parent = inUseContainer.transform;
        coin.GetComponent<Coin>().enabled = true;
        coin.GetComponent<Coin>().InitCoin();
    }

    /// <summary>
    /// Disabling the Coin component stops its per-frame work while it waits in the pool.
    /// </summary>
    public void ReturnCoin(GameObject theCoin) {
        theCoin.GetComponent<Coin>().ResetCoin();
        theCoin.GetComponent<Coin>().enabled = false;
        theCoin.transform.parent = coinPoolContainer.transform;
        theCoin.transform.position = coinPoolContainer.transform.position;
    }


    /// <summary>
    /// All four sound helpers share the one AudioSource, so starting one cuts off whichever was
    /// playing.
    /// </summary>
    public void PlayHitSound() {
        audio.clip = hitSound;
        audio.Play();
    }

    public void PlayActionSound() {
        audio.clip = blockActionSound;
        audio.Play();
    }

    public void PlaySlamSound() {
        audio.clip = slamSound;
        audio.Play();
    }

    public void PlayInvalidSound() {
        audio.clip = invalidSound;
        audio.Play();
    }

    public static TutorialBlockManager Instance {
        get { return _instance; }
    }

    public void OnApplicationQuit() {
        _instance = null;
    }
}
