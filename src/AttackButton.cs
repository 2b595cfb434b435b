/*
 * Drives one skill slot button for one player: it binds the slot's skill, starts it on click, and
 * counts down cooldown and cast time each frame. Attack runs a chain of checks, sets the cooldown,
 * and then either runs the skill at once or starts a cast. Update fills the cast bar and runs the
 * skill when the cast ends. It drops the cast instead if the player has since used another skill.
 * A null skill makes both Attack and Update do nothing, so SetSkill has to bind one first.
 */
using I2.Loc;
using UnityEngine;
using UnityEngine.UI;

public class AttackButton : MonoBehaviour
{
	protected GameManager gameManager;

	public int slotPosition;

	/// <summary>
	/// Compared against "left"; any other value selects the right player everywhere in this class.
	/// </summary>
	public string playerPosition;

	private Skill skill;

	protected float strikeEffectPositionShift;

	protected float strikeEffectRotationShift;

	private Image skillImageComponent;

	private Image skillCooldownBgComponent;

	private Text skillTextComponent;

	/// <summary>
	/// Seconds left before the slot can fire again. While canAttack is false, Update lowers it by
	/// each frame's time.
	/// </summary>
	public float remainingCooldown;

	/// <summary>
	/// Seconds left in the current cast; zero or less means no cast is in progress.
	/// </summary>
	private float remainingCastTime;

	/// <summary>
	/// Set false by Attack or by a positive SetCooldown, and stays false until the countdown in
	/// Update reaches zero.
	/// </summary>
	private bool canAttack = true;

	private void Awake()
	{
		// Child objects are looked up by the names "SkillImage", "CooldownBg" and "CooldownText";
		// a prefab without them fails here.
		gameManager = GameObject.Find("GameManager").GetComponent<GameManager>();
		skillImageComponent = base.transform.Find("SkillImage").GetComponent<Image>();
		skillCooldownBgComponent = base.transform.Find("CooldownBg").GetComponent<Image>();
		skillTextComponent = base.transform.Find("CooldownText").GetComponent<Text>();
	}

	public bool isOnCooldown()
	{
		if (remainingCooldown > 0f)
		{
			return true;
		}
		return false;
	}

	public void SetCooldown(float _remainingCooldown)
	{
		// Zero or negative values are ignored, so this can only start a cooldown, never clear one.
		if (_remainingCooldown > 0f)
		{
			remainingCooldown = _remainingCooldown;
			skillCooldownBgComponent.enabled = true;
			canAttack = false;
		}
	}

	public void SetSkill()
	{
		// Copies the owning player's stat onto the skill so its numbers use that player.
		skill = gameManager.getSkillForSlot(slotPosition, playerPosition);
		if (skill != null)
		{
			if (playerPosition == "left")
			{
				skill.playerStat = gameManager.leftPlayerManager.stat;
			}
			else
			{
				skill.playerStat = gameManager.rightPlayerManager.stat;
			}
			skillImageComponent.enabled = true;
			skillImageComponent.sprite = GameManager.instance.skillsAtlas.GetSprite(skill.image);
			// Passive slots keep the dark background and a "Passive" label visible, and Attack
			// refuses them.
			if (skill.skillType == Skill.SkillType.Passive)
			{
				skillCooldownBgComponent.enabled = true;
				skillTextComponent.enabled = true;
				skillTextComponent.text = "Passive";
				skillTextComponent.fontSize = 25;
			}
			else
			{
				skillCooldownBgComponent.enabled = false;
				skillTextComponent.text = string.Empty;
				skillTextComponent.enabled = false;
				skillTextComponent.fontSize = 35;
			}
		}
		else
		{
			skillImageComponent.enabled = false;
			skillCooldownBgComponent.enabled = false;
			skillTextComponent.text = string.Empty;
		}
		// Re-enables the slot after a rebind even if a cooldown was running.
		canAttack = true;
	}

	private void Start()
	{
	}

	private void Update()
	{
		if (skill == null)
		{
			return;
		}
		if (!canAttack)
		{
			remainingCooldown -= Time.deltaTime;
			// The fill shrinks with time: a 10 s cooldown with 4 s left gives 0.4.
			skillCooldownBgComponent.fillAmount = remainingCooldown / skill.cooldownInSeconds;
			if (remainingCooldown <= 0f)
			{
				skillCooldownBgComponent.enabled = false;
				skillTextComponent.enabled = false;
				canAttack = true;
			}
		}
		if (remainingCastTime <= 0f)
		{
			return;
		}
		if (skill.IsInterrupted())
		{
			skill.isInterrupted = false;
			remainingCastTime = 0f;
			return;
		}
		if (playerPosition == "left")
		{
			// Another skill became this player's last used one, so this cast is abandoned. The
			// cast bar is left visible while the player is still casting, because the newer cast
			// owns it.
			if (gameManager.leftPlayerManager.lastUsedSkill != skill)
			{
				remainingCastTime = 0f;
				if (!gameManager.leftPlayerManager.isCasting)
				{
					gameManager.leftPlayerManager.HideCastBar();
				}
				skill.Interrupted(playerPosition);
				return;
			}
		}
		else if (gameManager.rightPlayerManager.lastUsedSkill != skill)
		{
			remainingCastTime = 0f;
			if (!gameManager.rightPlayerManager.isCasting)
			{
				gameManager.rightPlayerManager.HideCastBar();
			}
			skill.Interrupted(playerPosition);
			return;
		}
		remainingCastTime -= Time.deltaTime;
		if (playerPosition == "left")
		{
			// The bar grows as time runs out: castTime 2 s with 0.5 s left gives 0.75.
			gameManager.leftPlayerManager.SetCastBarFillAmount(1f - remainingCastTime / skill.castTime);
		}
		else
		{
			gameManager.rightPlayerManager.SetCastBarFillAmount(1f - remainingCastTime / skill.castTime);
		}
		if (remainingCastTime <= 0f)
		{
			if (playerPosition == "left")
			{
				gameManager.leftPlayerManager.HideCastBar();
			}
			else
			{
				gameManager.rightPlayerManager.HideCastBar();
			}
			skill.Run(playerPosition);
		}
	}

	public Item GetEquippedWeapon()
	{
		if (playerPosition == "left")
		{
			return gameManager.characterSheetManager.GetEquippedWeapon(CharacterSheetManager.PlayerPosition.LEFT);
		}
		return gameManager.characterSheetManager.GetEquippedWeapon(CharacterSheetManager.PlayerPosition.RIGHT);
	}

	public bool IsSilenced()
	{
		if (playerPosition == "left")
		{
			return gameManager.leftPlayerManager.IsSilenced();
		}
		return gameManager.rightPlayerManager.IsSilenced();
	}

	public void Attack()
	{
		if (gameManager.isGameOver)
		{
			return;
		}
		if (playerPosition == "left")
		{
			if (gameManager.leftPlayerManager.IsDead())
			{
				return;
			}
		}
		else if (gameManager.rightPlayerManager.IsDead())
		{
			return;
		}
		if (skill == null || skill.skillType == Skill.SkillType.Passive)
		{
			return;
		}
		// Being on cooldown and lacking mana both just play the cooldown sound.
		if (!canAttack)
		{
			gameManager.audioManager.AbilityOnCooldown();
			return;
		}
		if (!skill.CheckManaRequirement(playerPosition))
		{
			gameManager.audioManager.AbilityOnCooldown();
			return;
		}
		// Silence blocks only skills with a cast time; instant skills still go through.
		if (skill.castTime > 0f && IsSilenced())
		{
			FloatingTextManager.instance.ShowText(LocalizationManager.GetTranslation("Dynamic/You are silenced!"), 1.5f);
			gameManager.AddChatLine(LocalizationManager.GetTranslation("Dynamic/You are silenced!"));
			return;
		}
		if (GetEquippedWeapon() == null)
		{
			FloatingTextManager.instance.ShowText(LocalizationManager.GetTranslation("Dynamic/No weapon equipped!"), 1.5f);
			gameManager.AddChatLine(LocalizationManager.GetTranslation("Dynamic/No weapon equipped!"));
			return;
		}
		skill.isInterrupted = false;
		bool isHasted = playerPosition == "left" ? GameManager.instance.leftPlayerManager.IsHasted() : GameManager.instance.rightPlayerManager.IsHasted();
		// The haste potion takes priority over the hasted state. A 6 s cooldown becomes 3 s with
		// the potion, or about 4.62 s (6 / 1.3) when hasted.
		if (ConsumableBuffManager.instance.IsHastePotionActive())
		{
			remainingCooldown = skill.cooldownInSeconds / 2f;
		}
		else if (isHasted)
		{
			remainingCooldown = skill.cooldownInSeconds / 1.3f;
		}
		else
		{
			remainingCooldown = skill.cooldownInSeconds;
		}
		canAttack = false;
		skillCooldownBgComponent.enabled = true;
		if (playerPosition == "left")
		{
			// Recording the skill here is what lets Update notice when a later skill interrupts
			// this cast.
			gameManager.leftPlayerManager.lastUsedSkill = skill;
		}
		else
		{
			gameManager.rightPlayerManager.lastUsedSkill = skill;
		}
		if (playerPosition == "left")
		{
			skill.playerStat = gameManager.leftPlayerManager.stat;
		}
		else
		{
			skill.playerStat = gameManager.rightPlayerManager.stat;
		}
		if (skill.castTime > 0f)
		{
			// Cast path: mana is spent at cast start through UseMana, and Update calls Run once
			// remainingCastTime reaches zero.
			skill.StartCasting(playerPosition);
			skill.Prepare(playerPosition);
			skill.UseMana();
			if (playerPosition == "left")
			{
				gameManager.leftPlayerManager.isCasting = true;
				gameManager.leftPlayerManager.SetCastBarFillAmount(0f);
				gameManager.leftPlayerManager.ShowCastBar();
			}
			else
			{
				gameManager.rightPlayerManager.isCasting = true;
				gameManager.rightPlayerManager.SetCastBarFillAmount(0f);
				gameManager.rightPlayerManager.ShowCastBar();
			}
			remainingCastTime = skill.castTime;
		}
		else
		{
			if (playerPosition == "left")
			{
				gameManager.leftPlayerManager.isCasting = false;
			}
			else
			{
				gameManager.rightPlayerManager.isCasting = false;
			}
			// Instant path: Run fires immediately with no cast bar.
			skill.Run(playerPosition);
		}
	}
}
