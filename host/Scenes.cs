// Builds the game's scenes in code, with the objects and inspector values that the scripts look up,
// as the Unity scenes "Garage" (build index 0) and one scene a level would hold them.
using System.Linq;
using System.Reflection;
using UnityEngine;

/// <summary>
/// Scene builders: each one creates GameObjects through Node and fills in the inspector fields that
/// the scripts read. Open registers the builders with Engine once and then loads the garage.
/// </summary>
public static class Scenes
{
    /// <summary>
    /// Each name gets its own registered scene and is copied into the account's LevelLayout. Level
    /// select also lists it; a name missing here, such as FrozenLake, is marked ComingSoon.
    /// </summary>
    public static readonly string[] Levels = { "DesertValley", "CanyonJump" };

    /// <summary>
    /// Set after the first Open, so that a later Open does not register the same scene names again.
    /// </summary>
    static bool registered;

    // Registers the scenes once, then opens the garage.
    public static void Open()
    {
        if (!registered)
        {
            Engine.AddScene("Garage", Garage);
            // In C# 5 and later, foreach gives each pass its own loop variable, so each lambda
            // builds the level it was registered for.
            foreach (string level in Levels) Engine.AddScene(level, () => Level(level));
            registered = true;
        }
        // A frame then runs, as after every command in Commands.Execute.
        Application.LoadLevel("Garage");
        Engine.Frame();
    }

    static void Garage()
    {
        Account();
        Garage garage = Node("Garage").AddComponent<Garage>();
        // The garage's control fields become root objects named after the fields, so paths such as
        // "UnlockedItems/Power" come from those field names.
        Controls(garage, null);
        garage.ShopWindow.IsVisible = false;
        garage.GoToShop.IsVisible = false;
        // Reparenting makes the children's paths start with their parent's name. Together with the
        // Upgrade node below, this gives the path "UnlockedItems/Power/Upgrade" that Commands
        // checks before UpgradePower.
        Under(garage.LockedItems, garage.Price);
        Under(garage.UnlockedItems, garage.Power, garage.Torque, garage.Grip, garage.Nitro);
        // Only Power, Torque and Nitro get cost labels and an Upgrade button; Grip gets none.
        foreach (dfProgressBar bar in new[] { garage.Power, garage.Torque, garage.Nitro })
        {
            foreach (string label in new[] { "Cost", "UpgradeCounter", "Amount" }) Node(label, bar.transform).AddComponent<dfLabel>();
            Node("Upgrade", bar.transform).AddComponent<dfButton>();
        }
        LevelSelect select = Node("Level Select").AddComponent<LevelSelect>();
        // The level-select controls go under the garage's LevelSelect object, so their paths begin
        // with "LevelSelect/".
        Controls(select, garage.LevelSelect.transform);
        // This gives three entries. ComingSoon is true only for FrozenLake, the one name outside
        // Levels.
        foreach (string level in Levels.Concat(new[] { "FrozenLake" }))
            select.Levels.Add(new LevelSelect.Level { LevelName = level, SpriteName = level + "Thumb", ObjectivesAmount = 6, ComingSoon = !Levels.Contains(level) });
        Node("VideoAdHandler").AddComponent<VideoAdHandler>();
        Node("UnibillManager").AddComponent<UnibillManager>();
    }

    static void Level(string name)
    {
        Account();
        LevelData data = Node("LevelData").AddComponent<LevelData>();
        data.Name = name;
        GameObject ramp = Node("Ramp");
        Stunt stunt = ramp.AddComponent<Stunt>();
        stunt.Cooldown = 5;
        stunt.mandatoryExtra = true;
        stunt.Points = 2000;
        // ObjectiveIndex 3 is the STUNT objective's place in data.Objectives: Score1, Score2 and
        // Score3 take 0 to 2, and STUNT is added fourth.
        Stuntable stuntable = ramp.AddComponent<Stuntable>();
        stuntable.ObjectiveID = "STUNT";
        stuntable.ObjectiveIndex = 3;
        // The triggers lie under Ramp, so the enter command reaches them as "Ramp/Start",
        // "Ramp/Extra" and "Ramp/End". Only Extra has isExtra set.
        foreach (string trigger in new[] { "Start", "Extra", "End" })
        {
            StuntTrigger t = Node(trigger, ramp.transform).AddComponent<StuntTrigger>();
            t.thisStunt = stunt;
            t.isExtra = trigger == "Extra";
        }
        data.Objectives.Add(Objective("Score1", "Score 5000 points", 5000, null));
        data.Objectives.Add(Objective("Score2", "Score 15000 points", 15000, null));
        data.Objectives.Add(Objective("Score3", "Score 30000 points", 30000, null));
        data.Objectives.Add(Objective("STUNT", "Jump the ramp through its hoop", 1, ramp));
        // Amount 5 equals the five letters passed in each case. The indexes 4 and 5 match these
        // objectives' places in the list.
        data.Objectives.Add(Objective("ZENMEREX", "Collect the ZENMEREX letters", 5, Letters("ZENMEREX", 4, "V", "A", "S", "C", "O")));
        data.Objectives.Add(Objective("GAMES", "Collect the GAMES letters", 5, Letters("GAMES", 5, "G", "A", "M", "E", "S")));
        // These goals name their objectives by ID, so the IDs must match the ones added above.
        data.Vasco = new LevelData.PersistantGoal { ID = "ZENMEREX" };
        data.Games = new LevelData.PersistantGoal { ID = "GAMES" };
        Node("Water").AddComponent<Death>();

        InterfaceManager ui = Node("InterfaceManager").AddComponent<InterfaceManager>();
        Controls(ui, null);
        ui.Timer.Text = "2:00";
        ui.Nitro.Value = 1;
        ui.PauseScreen.IsVisible = false;
        ui.HouseAd.SetActive(false);
        Under(ui.ComboScore, ui.C_Score, ui.C_Multiplier);
        Under(ui.ComboEnded, ui.ComboEndText);
        Under(ui.ObjectiveWindow, ui.ObjectiveDescription);
        Under(ui.CompletedObjectives, ui.CompletedObjectiveDescription);
        // Each of the six sprites gets a 200 by 50 size and two half-second tweens.
        foreach (dfSprite text in new[] { ui.Text_Multiplier, ui.Text_ObjectiveComplete, ui.Text_Combo, ui.Text_LevelUnlocked, ui.Text_TimesUp, ui.Text_UniqueStunt })
        {
            text.Size = new Vector2(200, 50);
            text.gameObject.AddComponent<dfTweenVector2>().Length = 0.5f;
            text.gameObject.AddComponent<dfTweenFloat>().Length = 0.5f;
        }
        // Six entries, one for each objective added above and matching the garage's
        // ObjectivesAmount of 6. Each entry has a Description label, a hidden Check sprite and a
        // Star sprite showing "Star_empty".
        for (int i = 1; i <= 6; i++)
        {
            dfLabel entry = Node("Objective" + i, ui.ObjectiveList.transform).AddComponent<dfLabel>();
            Node("Description", entry.transform).AddComponent<dfLabel>();
            Node("Check", entry.transform).AddComponent<dfSprite>().IsVisible = false;
            Node("Star", entry.transform).AddComponent<dfSprite>().SpriteName = "Star_empty";
            ui.ObjectiveEntries.Add(entry);
        }
        // The back button lies under the end screen, so it is shown only when the end screen is
        // visible.
        GameObject back = Node("BackButton", ui.EndScreen.transform);
        back.AddComponent<dfButton>();
        back.AddComponent<LoadGarage>();

        Node("ScoreManager").AddComponent<ScoreManager>();
        GameManager game = Node("GameManager").AddComponent<GameManager>();
        game.spawnPosition = Node("Spawn").transform;
        game.objectiveCamera = Node("Camera").AddComponent<CarCameras>();
    }

    // The account with its cars, as both scenes hold it.
    static void Account()
    {
        // Both scenes build a fresh account, and with it three car models, each time the scene is
        // opened.
        Account account = Node("Account").AddComponent<Account>();
        account.PowerPerUpgrade = 20;
        account.TorquePerUpgrade = 40;
        account.NitroPerUpgrade = 2;
        account.PricePerPower = 10;
        account.PricePerTorque = 5;
        account.PricePerNitro = 100;
        // The arguments are price, start power, start torque and nitro, in that order.
        account.Cars.Add(Car("Rookie", 0, 270, 500, 10));
        account.Cars.Add(Car("Crusher", 20000, 310, 600, 12));
        account.Cars.Add(Car("Titan", 50000, 350, 700, 14));
        account.LevelLayout.AddRange(Levels);
    }

    static Account.Car Car(string name, int price, int power, int torque, float nitro)
    {
        GameObject model = Node(name);
        model.AddComponent<Drivetrain>();
        model.AddComponent<CarDynamics>();
        model.AddComponent<Rigidbody>();
        model.AddComponent<AxisCarController>();
        model.AddComponent<Collider>();
        // The driving model becomes a prefab, while the menu model stays inactive until a script
        // turns it on.
        Engine.MakePrefab(model);
        GameObject menuModel = Node(name + "MenuModel");
        menuModel.SetActive(false);
        return new Account.Car { Name = name, Price = price, StartPower = power, StartTorque = torque, Nitro = nitro, Model = model, MenuModel = menuModel };
    }

    static LevelData.Objective Objective(string id, string description, int amount, GameObject item)
    {
        // Every objective carries the same ObjectivePoints of 1000 and IndividualPoints of 500.
        return new LevelData.Objective { ID = id, Description = description, Amount = amount, Item = item, ObjectivePoints = 1000, IndividualPoints = 500 };
    }

    static GameObject Letters(string word, int objectiveIndex, params string[] letters)
    {
        GameObject root = Node(word);
        foreach (string letter in letters)
        {
            Collectible c = Node(letter, root.transform).AddComponent<Collectible>();
            c.ObjectiveID = word;
            c.ObjectiveIndex = objectiveIndex;
        }
        return root;
    }

    // Gives each UI control and GameObject field of a script an object named after the field.
    static void Controls(MonoBehaviour script, Transform parent)
    {
        // GetFields without flags returns only public instance fields. A field is filled when its
        // type derives from dfControl or is exactly GameObject.
        foreach (FieldInfo f in script.GetType().GetFields().Where(f => typeof(dfControl).IsAssignableFrom(f.FieldType) || f.FieldType == typeof(GameObject)))
        {
            GameObject go = Node(f.Name, parent);
            // A GameObject field takes the node itself. A control field takes AddComponent<T>,
            // made through reflection because T is the field's type, which is known only at run
            // time.
            f.SetValue(script, f.FieldType == typeof(GameObject) ? (object)go : go.GetType().GetMethod("AddComponent").MakeGenericMethod(f.FieldType).Invoke(go, null));
        }
    }

    static void Under(dfControl parent, params dfControl[] controls)
    {
        // Only transforms change here, so a control hidden through its new parent becomes hidden
        // in Commands.Shown too.
        foreach (dfControl c in controls) c.transform.parent = parent.transform;
    }

    static GameObject Node(string name, Transform parent = null)
    {
        GameObject go = new GameObject(name);
        // Without a parent the object stays at the root, and its path is just its name.
        if (parent != null) go.transform.parent = parent;
        return go;
    }
}
