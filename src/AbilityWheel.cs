/*
 * Shows a radial wheel of ability slots while the open button is held and lets the player pick a
 * slot with the right stick or the number keys. A stick direction becomes an angle, the angle one
 * of eight 45° sectors, and the sector an index into abilities. TrySelectAbility accepts that
 * index only if AbilityUnlockManager lists the ability's ID. selectedAbilityIndex is read by
 * Update, which redraws the highlight while the wheel is open and the name and cost text every
 * frame.
 */
using TMPro;
using UnityEngine;
using UnityEngine.InputSystem;
using UnityEngine.UI;

public class AbilityWheel : MonoBehaviour
{
    [Header("Referências")]
    public PlayerMovement playerMovement;
    public PlayerStatus playerStatus;
    public PlayerCrystalController playerCrystalController;

    [Header("UI")]
    public GameObject wheelUI;
    public TextMeshProUGUI abilityName;
    public Color[] abilityTextColor;
    public TextMeshProUGUI abilityCost;
    public GameObject[] abilityCostImage;
    public SpriteRenderer[] abilityIcons;
    public TextMeshProUGUI[] abilityNumbers;
    public GameObject[] selectionCircles;
    public Color selectedColor = Color.yellow;
    public Color normalColor = Color.white;
    public Color red = Color.red;

    [Header("Habilidades")]
    public Ability[] abilities;
    /// <summary>
    /// A value of -1 means nothing is selected; Start sets it that way, and only TrySelectAbility
    /// or SelectAbility change it afterwards.
    /// </summary>
    public int selectedAbilityIndex;
    public bool abilitySelected;

    private bool isWheelOpen = false;

    private Vector2 rightStickInput;
    public void OnRightStick(InputAction.CallbackContext context)
    {
        rightStickInput = context.ReadValue<Vector2>();

        // A threshold of 0.5 ignores small stick drift. Below it, or with the wheel closed, the
        // current selection stays as it is.
        if (rightStickInput.magnitude > 0.5f && isWheelOpen) // Evita interferência de stick morto
        {
            // The stored value is also used every frame by UpdateSelection, so holding the stick
            // keeps selecting without new events.
            float angle = Mathf.Atan2(rightStickInput.y, rightStickInput.x) * Mathf.Rad2Deg;
            int selectedIndex = GetAbilityIndexFromAngle(angle);
            TrySelectAbility(selectedIndex);
        }
    }

    public void OnOpenWheel(InputAction.CallbackContext context)
    {
        // While dead or locked, the open event is ignored; the release still closes an open wheel.
        if ((playerStatus.dead || playerMovement.lockedByCutscene || playerMovement.lockedByTutorial) && !context.canceled) return;

        if (context.started) // Abre enquanto o botão está pressionado
        {
            OpenWheel();
        }
        else if (context.canceled) // Fecha quando soltar
        {
            if (isWheelOpen)
            {
                CloseWheel();
            }
        }
    }

    /// <summary>
    /// Saved unlocks are loaded first, so AbilityUnlockManager must already exist; each loaded ID
    /// then shows its icon.
    /// </summary>
    void Start()
    {
        playerCrystalController = GetComponent<PlayerCrystalController>();
        playerMovement = GetComponent<PlayerMovement>();

        AbilityUnlockManager.Instance.LoadAbilities();

        foreach (string id in AbilityUnlockManager.Instance.unlockedAbilities)
        {
            AddAbilityByID(id);
        }

        // Hides the circle for the index left in the Inspector before the index is reset to -1.
        selectionCircles[selectedAbilityIndex].SetActive(false);
        wheelUI.SetActive(false); // Esconde os ícones na inicialização
        selectedAbilityIndex = -1; // Nenhuma habilidade está selecionada

        // Repeats the unlock check for every slot, enabling icons only for unlocked abilities and
        // hiding all circles and cost images.
        RefreshAbilityIcons();
    }


    void Update()
    {
        // Dying with the wheel open closes it; OnOpenWheel already ignores open requests while
        // dead.
        if (isWheelOpen && playerStatus.dead)
        {
            CloseWheel();
        }

        if (isWheelOpen) // Só deixa selecionar se a roda estiver aberta
        {
            UpdateSelection();
        }

        // Runs even with the wheel closed, so the name and cost colour keep following the current
        // mana and crystals.
        UpdateAbilityInfo(selectedAbilityIndex);
    }

    void OpenWheel()
    {
        // Reopening the wheel shows the highlight of the last selection again.
        if (selectedAbilityIndex >= 0)
        {
            selectionCircles[selectedAbilityIndex].SetActive(true);
        }
        wheelUI.SetActive(true);
        isWheelOpen = true; // Marca que a roda está aberta
    }

    void CloseWheel()
    {
        if (selectedAbilityIndex >= 0)
        {
            selectionCircles[selectedAbilityIndex].SetActive(false);
        }
        wheelUI.SetActive(false);
        isWheelOpen = false; // Marca que a roda está fechada
    }

    void UpdateSelection()
    {
        // Atalhos de teclado para as Skills
        for (int i = 0; i < abilities.Length; i++)
        {
            // KeyCode.Alpha1 + i maps slot 0 to key 1, slot 1 to key 2 and so on; the number-pad
            // keys follow the same order.
            if (Input.GetKeyDown(KeyCode.Alpha1 + i) || Input.GetKeyDown(KeyCode.Keypad1 + i))
            {
                TrySelectAbility(i);
            }
        }

        // Selection is only retried when the stick points at a sector other than the current one.
        if (rightStickInput.magnitude > 0.5f)
        {
            float angle = Mathf.Atan2(rightStickInput.y, rightStickInput.x) * Mathf.Rad2Deg;
            int newIndex = GetAbilityIndexFromAngle(angle);

            if (newIndex != selectedAbilityIndex)
            {
                TrySelectAbility(newIndex);
            }
        }

        // The circle, cost image and icon arrays must be at least as long as abilities, since each
        // is indexed by slot here.
        for (int i = 0; i < abilities.Length; i++)
        {
            bool isSelected = i == selectedAbilityIndex;
            selectionCircles[i].SetActive(isSelected);
            abilityCostImage[i].SetActive(isSelected); // Mostra o ícone de custo de energia se a habilidade estiver selecionada

            abilityIcons[i].color = isSelected ? selectedColor : normalColor;
        }
    }

    void TrySelectAbility(int index)
    {
        // Out-of-range and locked slots leave the current selection unchanged.
        if (index < 0 || index >= abilities.Length) return;

        if (AbilityUnlockManager.Instance.unlockedAbilities.Contains(abilities[index].abilityID))
        {
            selectedAbilityIndex = index;
            abilitySelected = true;
            Debug.Log($"Selecionou: {abilities[index].abilityName}");
        }
        else
        {
            Debug.Log($"Habilidade {abilities[index].abilityName} ainda não desbloqueada!");
        }
    }

    int GetAbilityIndexFromAngle(float angle)
    {
        // Example: stick straight up gives 90° and slot 2; stick left gives 180° and slot 0;
        // down-right gives -45°, which becomes 315° and slot 5. The slots run clockwise starting
        // from the left.
        angle = (angle + 360) % 360; // Normaliza o ângulo para 0-360 graus

        // Mapeamento dos setores (cada índice cobre 45 graus)
        if (angle >= 157.5f && angle < 202.5f) return 0; // Spring1
        if (angle >= 112.5f && angle < 157.5f) return 1; // Spring2
        if (angle >= 67.5f && angle < 112.5f) return 2; // Summer1
        if (angle >= 22.5f && angle < 67.5f) return 3; // Summer2
        // The right-pointing sector spans 0°, so it needs an either-or test instead of a single
        // range.
        if (angle >= 337.5f || angle < 22.5f) return 4; // Autumn1
        if (angle >= 292.5f && angle < 337.5f) return 5; // Autumn2
        if (angle >= 247.5f && angle < 292.5f) return 6; // Winter1
        if (angle >= 202.5f && angle < 247.5f) return 7; // Winter2

        // Every angle from 0 up to 360 matches a sector above; this line only keeps the current
        // slot otherwise.
        return selectedAbilityIndex;
    }

    /// <summary>
    /// Sets the selection and the circles like TrySelectAbility does, but without the unlock check.
    /// </summary>
    void SelectAbility(int index)
    {
        selectedAbilityIndex = index;
        abilitySelected = true;

        // Atualiza visualmente quais habilidades estão selecionadas
        for (int i = 0; i < selectionCircles.Length; i++)
        {
            bool isSelected = i == index;
            selectionCircles[i].SetActive(isSelected);
        }
    }

    void UpdateAbilityInfo(int index)
    {
        if (selectedAbilityIndex < 0) return;

        Ability ability = abilities[index];

        if (abilitySelected)
        {
            // Each call starts a new localization request; the label changes when that request
            // completes.
            ability.abilityName.GetLocalizedStringAsync().Completed += (handle) =>
            {
                abilityName.text = handle.Result;
            };


            abilityName.color = abilityTextColor[index];

            // Example: manaCost 20 with currentMana 15 shows x 20 in red; with 20 or more mana it
            // uses the normal colour.
            if (!ability.requiresCrystals)
            {
                abilityCost.text = "x " + ability.manaCost.ToString();

                if (playerStatus.currentMana >= ability.manaCost)
                {
                    abilityCost.color = normalColor;

                }
                else
                {
                    abilityCost.color = red;
                }
            }
            else
            {
                // Without a crystal controller the count is 0, so any positive crystal cost shows
                // in red.
                int availableCrystals = playerCrystalController != null
                    ? playerCrystalController.GetCrystalCount(ability.crystalType)
                    : 0;

                abilityCost.text = $"x {ability.crystalCost}";

                if (availableCrystals >= ability.crystalCost)
                {
                    abilityCost.color = normalColor;
                }
                else
                {
                    abilityCost.color = red;
                }
            }
        }
    }

    /// <summary>
    /// Called from Start for saved IDs and from AbilityUnlockManager when a new one is unlocked;
    /// only the first ability with a matching ID is shown.
    /// </summary>
    public void AddAbilityByID(string abilityID) // Atualiza os ícones da roda (mostra no HUD)
    {
        foreach (var ability in abilities)
        {
            if (ability.abilityID == abilityID)
            {
                int index = System.Array.IndexOf(abilities, ability);
                // A match beyond the end of abilityIcons is skipped without a warning but still
                // ends the search.
                if (index >= 0 && index < abilityIcons.Length)
                {
                    abilityIcons[index].sprite = ability.icon;
                    abilityIcons[index].color = normalColor;
                    abilityIcons[index].enabled = true;
                    abilityNumbers[index].enabled = true;
                    selectionCircles[index].SetActive(false);
                    abilityCostImage[index].SetActive(false);
                    Debug.Log($"Habilidade '{abilityID}' adicionada à roda!");
                }
                return;
            }
        }

        Debug.LogWarning($"Habilidade '{abilityID}' não encontrada no array abilities!");
    }

    /// <summary>
    /// Resets every slot: locked slots still get their sprite but stay hidden.
    /// </summary>
    public void RefreshAbilityIcons() // Atualiza os ícones do HUD
    {
        for (int i = 0; i < abilities.Length; i++)
        {
            abilityIcons[i].sprite = abilities[i].icon;

            bool unlocked = AbilityUnlockManager.Instance.unlockedAbilities.Contains(abilities[i].abilityID);
            abilityIcons[i].enabled = unlocked;
            abilityNumbers[i].enabled = unlocked;
            selectionCircles[i].SetActive(false);
            abilityCostImage[i].SetActive(false);
        }
    }
}
