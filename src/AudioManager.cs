/*
 * Plays the game's sounds through one persistent instance, covering music, ambience, UI clicks,
 * steps, drops, doors, skills, and the hurt, attack and death sounds of players and enemies. Awake
 * keeps only the first instance alive across scene loads and wires each AudioSource from a named
 * child of the "AudioManager" object. Each public method picks a source and a clip, often a random
 * one from an inspector array. Methods that use Play replace the source's clip and cut what it was
 * playing. PlayOneShot layers a clip over whatever that source is already sounding.
 */
using UnityEngine;

public class AudioManager : MonoBehaviour
{
    /// <summary>
    /// Set by the first Awake; other code reaches the manager through it.
    /// </summary>
    public static AudioManager instance;

    public AudioClip uiCommonClick;

    public AudioClip decorativeElementClick;

    /// <summary>
    /// Used for random picks, like the other clip arrays. Each must hold at least one clip, because
    /// Random.Range(0, 0) returns 0 and indexing an empty array throws.
    /// </summary>
    public AudioClip[] enemyAttacks;

    public AudioClip[] enemyHurts;

    public AudioClip[] enemyDie;

    public AudioClip[] playerDieClips;

    public AudioClip[] playerDieClipsFemale;

    public AudioClip[] playerAttacks;

    public AudioClip[] player1Hurts;

    public AudioClip[] player2Hurts;

    public AudioClip[] player1HurtsFemale;

    public AudioClip[] player2HurtsFemale;

    public AudioClip[] playerAttacksNoHit;

    public AudioClip[] playerBlockClips;

    public AudioClip[] stepSounds;

    public AudioClip[] dropCommon;

    public AudioClip[] uiItemPositionChange;

    public AudioClip[] chestOpenClips;

    public AudioClip[] wallOpenClips;

    public AudioClip ambientMusic;

    public AudioClip ambientMusicForDailyDungeon1;

    public AudioClip ambientTorch;

    public AudioClip ambientMusicMenu;

    public AudioClip cantMoveSound;

    public AudioClip skillPickedUp;

    public AudioClip abilityOnCooldown;

    public AudioClip gemFound;

    public AudioClip playerLevelUp;

    public AudioClip skillCasting;

    public AudioClip skillUnholyMight;

    public AudioClip skillChainLightning;

    public AudioClip skillAoeHeal;

    public AudioClip skillFireball;

    public AudioClip skillMagicArrow;

    public AudioClip skillBrutalStrike;

    public AudioClip skillMakeThemBleed;

    public AudioClip skillDispel;

    public AudioClip skillSilence;

    public AudioClip skillBlind;

    public AudioClip skillCommon;

    public AudioClip skillHaste;

    public AudioClip forgeStart;

    public AudioClip drinkingPotion;

    public AudioClip chestLocked;

    public AudioClip localTeleport;

    public AudioClip altarBlessingReceived;

    /// <summary>
    /// Public, unlike the other sources. It carries the game, daily dungeon and menu music in turn.
    /// </summary>
    public AudioSource ambientMusicSource;

    private AudioSource ambientTorchSource;

    private AudioSource ambientMusicMenuSource;

    private AudioSource environmentSoundsSource;

    private AudioSource stepsSource;

    private AudioSource stepsSource2;

    private AudioSource uiSource;

    private AudioSource enemyAttackSource;

    private AudioSource enemyHurtSource;

    /// <summary>
    /// Shared by the left player's casting, skill, basic attack, potion and forge sounds, so a new
    /// Play on it stops the previous clip.
    /// </summary>
    private AudioSource player1AttackSource;

    private AudioSource player2AttackSource;

    private AudioSource player1HurtSource;

    private AudioSource player2HurtSource;

    private AudioSource player1BlockSource;

    private AudioSource dropSource;

    private AudioSource doorOpenCloseSource;

    public void Awake()
    {
        // A second copy, such as one placed in a scene loaded later, destroys itself before
        // touching any field, so instance keeps pointing at the first.
        if (instance != null)
        {
            Object.DestroyImmediate(base.gameObject);
            return;
        }
        Object.DontDestroyOnLoad(base.transform.gameObject);
        instance = this;
        // Children are found by name under the object named "AudioManager"; renaming any of them
        // breaks the lookup.
        ambientMusicSource = GameObject.Find("AudioManager").transform.Find("AmbientMusic").GetComponent<AudioSource>();
        ambientTorchSource = GameObject.Find("AudioManager").transform.Find("AmbientTorch").GetComponent<AudioSource>();
        stepsSource = GameObject.Find("AudioManager").transform.Find("StepSounds").GetComponent<AudioSource>();
        stepsSource2 = GameObject.Find("AudioManager").transform.Find("StepSounds2").GetComponent<AudioSource>();
        uiSource = GameObject.Find("AudioManager").transform.Find("UI").GetComponent<AudioSource>();
        enemyAttackSource = GameObject.Find("AudioManager").transform.Find("EnemyAttack").GetComponent<AudioSource>();
        enemyHurtSource = GameObject.Find("AudioManager").transform.Find("EnemyHurt").GetComponent<AudioSource>();
        player1AttackSource = GameObject.Find("AudioManager").transform.Find("Player1Attack").GetComponent<AudioSource>();
        player2AttackSource = GameObject.Find("AudioManager").transform.Find("Player2Attack").GetComponent<AudioSource>();
        player1HurtSource = GameObject.Find("AudioManager").transform.Find("Player1Hurt").GetComponent<AudioSource>();
        player2HurtSource = GameObject.Find("AudioManager").transform.Find("Player2Hurt").GetComponent<AudioSource>();
        player1BlockSource = GameObject.Find("AudioManager").transform.Find("Player1Block").GetComponent<AudioSource>();
        dropSource = GameObject.Find("AudioManager").transform.Find("Drops").GetComponent<AudioSource>();
        environmentSoundsSource = GameObject.Find("AudioManager").transform.Find("EnvironmentSounds").GetComponent<AudioSource>();
        doorOpenCloseSource = GameObject.Find("AudioManager").transform.Find("DoorOpenCloseSounds").GetComponent<AudioSource>();
        // Only assigns clips. Nothing sounds until PlayAmbientMusic or PlayAmbientTorch is called.
        ambientMusicSource.clip = ambientMusic;
        ambientTorchSource.clip = ambientTorch;
    }

    public void PlayLockedChestSound()
    {
        environmentSoundsSource.clip = chestLocked;
        environmentSoundsSource.Play();
    }

    public void PlayLocalTeleport()
    {
        environmentSoundsSource.clip = localTeleport;
        environmentSoundsSource.Play();
    }

    public void PlayAltarBlessingReceived()
    {
        // PlayOneShot, unlike the neighbouring methods, leaves environmentSoundsSource's clip
        // unchanged and lets the blessing overlap a sound already playing.
        environmentSoundsSource.PlayOneShot(altarBlessingReceived);
    }

    public void SkillPickedUp()
    {
        environmentSoundsSource.clip = skillPickedUp;
        environmentSoundsSource.Play();
    }

    public void PlayAmbientMusic()
    {
        ambientMusicSource.volume = 1f;
        ambientMusicSource.clip = ambientMusic;
        ambientMusicSource.Play();
    }

    public void PlayAmbientMusicForDailyDungeon1()
    {
        // Daily dungeon music plays quieter; the other two music methods set volume back to 1.
        ambientMusicSource.volume = 0.7f;
        ambientMusicSource.clip = ambientMusicForDailyDungeon1;
        ambientMusicSource.Play();
    }

    public void PlayAmbientMusicMenu()
    {
        ambientMusicSource.volume = 1f;
        ambientMusicSource.clip = ambientMusicMenu;
        ambientMusicSource.Play();
    }

    public void StopAmbientMusicMenu()
    {
        // Stops whatever music clip the shared source holds, not only the menu one.
        ambientMusicSource.Stop();
    }

    public void PlayAmbientTorch()
    {
        ambientTorchSource.Play();
    }

    public void UiCommonClick()
    {
        uiSource.volume = 1f;
        uiSource.clip = uiCommonClick;
        uiSource.Play();
    }

    public void DecorativeElementClick()
    {
        uiSource.volume = 1f;
        uiSource.clip = decorativeElementClick;
        uiSource.Play();
    }

    public void UiSkillPositionChange()
    {
        // Volume belongs to the source, so it stays at 0.5 for later UI sounds until a click
        // method sets it back to 1.
        uiSource.volume = 0.5f;
        // Draws from the same random pool as item moves.
        uiSource.PlayOneShot(uiItemPositionChange[Random.Range(0, uiItemPositionChange.Length)]);
    }

    public void UiItemPositionChange()
    {
        uiSource.volume = 0.5f;
        uiSource.PlayOneShot(uiItemPositionChange[Random.Range(0, uiItemPositionChange.Length)]);
    }

    public void DropPickup()
    {
        dropSource.clip = dropCommon[Random.Range(0, dropCommon.Length)];
        dropSource.Play();
    }

    public void StopSkillSound(string playerPosition)
    {
        AudioSource playerAudioSourceByPosition = GetPlayerAudioSourceByPosition(playerPosition);
        // Has the same effect as PlayerCastingSkillEnd.
        playerAudioSourceByPosition.Stop();
    }

    public void SkillSound(int skillId, string playerPosition)
    {
        // Stops the casting loop first so the skill clip replaces it.
        PlayerCastingSkillEnd(playerPosition);
        AudioClip audioClip = skillCommon;
        // Ids without a match keep skillCommon. Some ids share a clip: 3 and 12 both give
        // skillBrutalStrike, and 2 and 14 both give skillAoeHeal.
        if (skillId == 3)
        {
            audioClip = skillBrutalStrike;
        }
        if (skillId == 11)
        {
            audioClip = skillUnholyMight;
        }
        if (skillId == 4)
        {
            audioClip = skillChainLightning;
        }
        if (skillId == 2)
        {
            audioClip = skillAoeHeal;
        }
        if (skillId == 7)
        {
            audioClip = skillFireball;
        }
        if (skillId == 9)
        {
            audioClip = skillMagicArrow;
        }
        if (skillId == 14)
        {
            audioClip = skillAoeHeal;
        }
        if (skillId == 12)
        {
            audioClip = skillBrutalStrike;
        }
        if (skillId == 10)
        {
            audioClip = skillMakeThemBleed;
        }
        if (skillId == 20)
        {
            audioClip = skillBlind;
        }
        if (skillId == 18)
        {
            audioClip = skillDispel;
        }
        if (skillId == 19)
        {
            audioClip = skillSilence;
        }
        if (skillId == 21)
        {
            audioClip = skillHaste;
        }
        // Uses Unity's implicit bool check on the clip, so a clip left unassigned in the inspector
        // plays nothing.
        if (audioClip)
        {
            AudioSource playerAudioSourceByPosition = GetPlayerAudioSourceByPosition(playerPosition);
            playerAudioSourceByPosition.clip = audioClip;
            playerAudioSourceByPosition.Play();
        }
    }

    public void WallOpen(AudioClip openClip = null)
    {
        // A caller's clip overrides the random default. A null or unassigned clip falls back to
        // wallOpenClips.
        if (openClip)
        {
            doorOpenCloseSource.clip = openClip;
        }
        else
        {
            doorOpenCloseSource.clip = wallOpenClips[Random.Range(0, wallOpenClips.Length)];
        }
        doorOpenCloseSource.Play();
    }

    public void ChestOpen(AudioClip openClip = null)
    {
        if (openClip)
        {
            // Chest clips go through dropSource, so they cut off a drop pickup sound that is still
            // playing.
            dropSource.clip = openClip;
        }
        else
        {
            dropSource.clip = chestOpenClips[Random.Range(0, chestOpenClips.Length)];
        }
        dropSource.Play();
    }

    public void PlayerBlockWithShield()
    {
        // Always uses the left player's block source, whichever player blocks.
        player1BlockSource.clip = playerBlockClips[Random.Range(0, playerBlockClips.Length)];
        player1BlockSource.Play();
    }

    public void PlayerHurt(string playerPosition, Stat.Sex sex)
    {
        AudioSource audioSource;

        // "left" picks the player 1 source and clips, and any other position picks player 2. Sex
        // then chooses the male or female array.
        if (playerPosition == "left")
        {
            audioSource = player1HurtSource;
            if (sex == Stat.Sex.Male)
            {
                audioSource.PlayOneShot(player1Hurts[Random.Range(0, player1Hurts.Length)]);
            }
            else
            {
                audioSource.PlayOneShot(player1HurtsFemale[Random.Range(0, player1HurtsFemale.Length)]);
            }
        }
        else
        {
            audioSource = player2HurtSource;
            if (sex == Stat.Sex.Male)
            {
                audioSource.PlayOneShot(player2Hurts[Random.Range(0, player2Hurts.Length)]);
            }
            else
            {
                audioSource.PlayOneShot(player2HurtsFemale[Random.Range(0, player2HurtsFemale.Length)]);
            }
        }
    }

    public void PlayerDie(Stat.Sex sex)
    {
        if (sex == Stat.Sex.Male)
        {
            // Death sounds play on the left player's attack source for either player, layered with
            // PlayOneShot.
            player1AttackSource.PlayOneShot(playerDieClips[Random.Range(0, playerDieClips.Length)]);
        }
        else
        {
            player1AttackSource.PlayOneShot(playerDieClipsFemale[Random.Range(0, playerDieClipsFemale.Length)]);
        }
    }

    public void PlayerCastingSkill(string playerPosition)
    {
        AudioSource playerAudioSourceByPosition = GetPlayerAudioSourceByPosition(playerPosition);
        playerAudioSourceByPosition.clip = skillCasting;
        playerAudioSourceByPosition.Play();
    }

    public void ForgeStart()
    {
        // The forge sound always uses the left player's source.
        AudioSource playerAudioSourceByPosition = GetPlayerAudioSourceByPosition("left");
        playerAudioSourceByPosition.PlayOneShot(forgeStart);
    }

    public void DrinkingPotion(string playerPosition)
    {
        AudioSource playerAudioSourceByPosition = GetPlayerAudioSourceByPosition(playerPosition);
        playerAudioSourceByPosition.PlayOneShot(drinkingPotion);
    }

    public void PlayerCastingSkillEnd(string playerPosition)
    {
        AudioSource playerAudioSourceByPosition = GetPlayerAudioSourceByPosition(playerPosition);
        playerAudioSourceByPosition.Stop();
    }

    public void PlayerBasicAttack(string playerPosition)
    {
        AudioSource playerAudioSourceByPosition = GetPlayerAudioSourceByPosition(playerPosition);
        playerAudioSourceByPosition.clip = playerAttacks[Random.Range(0, playerAttacks.Length)];
        playerAudioSourceByPosition.Play();
    }

    public void PlayerBasicAttackNoHit(string playerPosition)
    {
        AudioSource playerAudioSourceByPosition = GetPlayerAudioSourceByPosition(playerPosition);
        playerAudioSourceByPosition.clip = playerAttacksNoHit[Random.Range(0, playerAttacksNoHit.Length)];
        playerAudioSourceByPosition.Play();
    }

    private AudioSource GetPlayerAudioSourceByPosition(string playerPosition)
    {
        AudioSource audioSource;

        // Any position other than "left" maps to the right player's source.
        if (playerPosition == "left")
        {
            audioSource = player1AttackSource;
        }
        else
        {
            audioSource = player2AttackSource;
        }

        return audioSource;
    }

    public void EnemyDie(AudioClip[] dieClips = null)
    {
        // Enemy-specific clips are used when given and non-empty; otherwise the shared default
        // array is used.
        if (dieClips != null && dieClips.Length > 0)
        {
            // Shares enemyAttackSource with attacks. PlayOneShot layers the death cry, so it does
            // not cut the last attack clip.
            enemyAttackSource.PlayOneShot(dieClips[Random.Range(0, dieClips.Length)]);
        }
        else
        {
            enemyAttackSource.PlayOneShot(enemyDie[Random.Range(0, enemyDie.Length)]);
        }
    }

    public void EnemyAttackMiss()
    {
        // Enemy misses reuse the players' no-hit swing clips.
        enemyAttackSource.clip = playerAttacksNoHit[Random.Range(0, playerAttacksNoHit.Length)];
        enemyAttackSource.Play();
    }

    public void EnemyAttack(AudioClip[] attackClips = null)
    {
        if (attackClips != null && attackClips.Length > 0)
        {
            enemyAttackSource.clip = attackClips[Random.Range(0, attackClips.Length)];
            enemyAttackSource.Play();
        }
        else
        {
            enemyAttackSource.clip = enemyAttacks[Random.Range(0, enemyAttacks.Length)];
            enemyAttackSource.Play();
        }
    }

    public void EnemyHurt(AudioClip[] hurtClips = null)
    {
        if (hurtClips != null && hurtClips.Length > 0)
        {
            enemyHurtSource.PlayOneShot(hurtClips[Random.Range(0, hurtClips.Length)]);
        }
        else
        {
            enemyHurtSource.PlayOneShot(enemyHurts[Random.Range(0, enemyHurts.Length)]);
        }
    }

    public void StepSound()
    {
        // Plays two random steps at once, layered on stepsSource; both draws may pick the same
        // clip.
        stepsSource.PlayOneShot(stepSounds[Random.Range(0, stepSounds.Length)]);
        stepsSource.PlayOneShot(stepSounds[Random.Range(0, stepSounds.Length)]);
    }

    public void CantMoveSound()
    {
        stepsSource.PlayOneShot(cantMoveSound);
    }

    public void AbilityOnCooldown()
    {
        uiSource.clip = abilityOnCooldown;
        uiSource.Play();
    }

    public void Resurrect()
    {
        // Resurrection reuses the AoE heal skill clip.
        environmentSoundsSource.clip = skillAoeHeal;
        environmentSoundsSource.Play();
    }

    public void GemFound()
    {
        environmentSoundsSource.clip = gemFound;
        environmentSoundsSource.Play();
    }

    public void PlayerLevelUp()
    {
        environmentSoundsSource.clip = playerLevelUp;
        environmentSoundsSource.Play();
    }
}
