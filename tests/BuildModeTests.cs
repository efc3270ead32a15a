using System.Globalization;
using System.Linq;
using System.Reflection;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

/// <summary>
/// Build mode in a mission from the start: opening packs, recycling, the rewards and placing, switching,
/// duplicating, moving and walling cores. Packs are had through InGameEconomySystem.AddScraps.
/// </summary>
public class BuildModeTests : MissionTest
{
    private static PlayerBuildingManager Building => SceneSingleton<PlayerBuildingManager>.Instance;

    /// <summary>The core built on ship cell (x, y) other than the HQ, and its name.</summary>
    private static CoreController CoreAt(int x, int y) => Object.FindObjectsOfType<CoreController>()
        .FirstOrDefault(c => c != Cores.GetMainCoreController() && c.transform.localPosition == new Vector3(x, y, 0));
    private static string NameAt(int x, int y) => CoreAt(x, y)?.GetCurrentCore().name;

    [Fact]
    public void TheBuildKeyOpensAQueuedPackInBuildModeAndIsRefusedWithoutOne()
    {
        Boot(Start);
        GameManager game = SceneSingleton<GameManager>.Instance;
        // No pack: refused, and the keys still fly the ship (InputManager.buildingMode is not left set).
        Play("key E", "wait 0.5");
        Assert.False(game.IsBuildingMode());
        Play("hold D 1");
        Assert.True(Player.x > 0.5f);

        Play("wait 1");
        Scraps(1);
        Assert.Contains("PacksCount: 1", ShowScreen());
        Play("key E", "wait 1");
        string cards = ShowScreen();
        Assert.True(game.IsBuildingMode());
        Assert.Equal(0f, Time.timeScale);
        Assert.Equal(8f, Camera.main.orthographicSize);
        Assert.Null(GameObject.Find("PauseButton"));
        Assert.Contains("PacksCount: 0", cards);
        for (int i = 1; i <= 3; i++) Assert.Contains("RewardCard" + i + "Title: ", cards);
        Assert.Equal(15, SceneSingleton<RatingSystemManager>.Instance.GetRating(RatingTypes.PacksOpened)); // the type's value a pack
        // Esc does not pause over build mode.
        Play("key Escape", "wait 0.5");
        Assert.Null(GameObject.Find("PausePanel"));

        // A pack queued while one is open gets its icon from the UI_RewardPack pool (SLIPS 2) and opens next.
        Scraps(1);
        Assert.Contains("PacksCount: 1", ShowScreen());
        Play("button RecycleButton", "wait 1");
        Assert.True(game.IsBuildingMode());
        Assert.Contains("RewardCard1Title: ", ShowScreen());
        Assert.Contains("PacksCount: 0", ShowScreen());
        Play("button RecycleButton", "wait 1");
        Assert.False(game.IsBuildingMode());
        Assert.Equal(1f, Time.timeScale);
        Assert.NotNull(GameObject.Find("PauseButton"));
        Assert.Empty(Host.Exceptions);
    }

    [Fact]
    public void RecyclingAPackThrowsOutScrapsAndKeepsTheXPBarsMaximum()
    {
        Boot(Start);
        InGameEconomySystem economy = SceneSingleton<InGameEconomySystem>.Instance;
        Slider xp = Object.FindObjectOfType<InGameEconomyUISystem>().GetComponentInChildren<Slider>();
        Scraps(1, 1);
        Play("key E", "wait 1");
        Assert.Equal(2, economy.GetCurretLevel());
        Assert.Equal(2f, xp.maxValue); // round(1.25 x 2 queued packs)

        Play("button RecycleButton", "wait 1.5");
        Assert.Contains(Object.FindObjectsOfType<Transform>(), t => t.name.StartsWith("Object_Scrap("));
        // The pack cost read by the recycle (1.25 x 0 cores) leaves the threshold alone (SLIPS 5):
        // one scrap does not level up, the bar's two do.
        Assert.Equal(2f, xp.maxValue);
        Scraps(1);
        Assert.Equal(2, economy.GetCurretLevel());
        Scraps(1);
        Assert.Equal(3, economy.GetCurretLevel());
        Assert.Empty(Host.Exceptions);
    }

    [Fact]
    public void AHeldCoreIsBuiltOnlyOnAFreeCellNextToTheShip()
    {
        Boot(Start);
        OpenPack();
        Take("Reward_Block_Gatling");
        Assert.True(Building.IsHoldingCore());
        Play(Cell(0, 0), "click 0", Cell(5, 0), "click 0");
        Assert.True(Building.IsHoldingCore());
        Assert.Equal(0, Cores.GetCoresCount());

        Play(Cell(2, 0), "click 0", "wait 1");
        Assert.False(Building.IsHoldingCore());
        Assert.Equal("Core_Gatling", NameAt(2, 0));
        Assert.Contains("CoresCount: 1/60", ShowScreen());
        Assert.Equal(5, SceneSingleton<RatingSystemManager>.Instance.GetRating(RatingTypes.PartsBuilt));
        Assert.False(SceneSingleton<GameManager>.Instance.IsBuildingMode());
        Assert.Empty(Host.Exceptions);
    }

    [Fact]
    public void CoresCutOffFromTheHQGoWithTheCoreThatHeldThemAndCoresStopAtSixty()
    {
        Boot(Start);
        Core gatling = GameScenes.Data.Cores["Gatling"];
        // A row (2,0)-(3,0)-(4,0): when (2,0) is shot down, the two it held to the HQ go with it.
        OpenPack();
        Take("Reward_Block_Gatling");
        Building.SpawnShipPiece(gatling); // queued, as a block reward of several cores does
        Building.SpawnShipPiece(gatling);
        Play(Cell(2, 0), "click 0", Cell(3, 0), "click 0", Cell(4, 0), "click 0", "wait 1");
        Assert.Equal(3, Cores.GetCoresCount());
        CoreAt(2, 0).GetComponent<DestructibleObject>().TakeFullDamage();
        Play("wait 1");
        Assert.Equal(0, Cores.GetCoresCount());
        Assert.Null(CoreAt(4, 0));

        // 60 cores fill the 8 x 8 square around the HQ (each cell next to one built before it); then
        // no block or duplicate reward can be picked.
        OpenPack();
        Take("Reward_Block_Gatling");
        for (int i = 1; i < 60; i++) Building.SpawnShipPiece(gatling);
        var order = new System.Collections.Generic.List<(int x, int y)> { (0, 0), (1, 0), (0, 1), (1, 1) };
        for (int i = 0; i < order.Count; i++)
            foreach ((int dx, int dy) in new[] { (1, 0), (-1, 0), (0, 1), (0, -1) })
            {
                (int x, int y) next = (order[i].x + dx, order[i].y + dy);
                if (next.x >= -3 && next.x <= 4 && next.y >= -3 && next.y <= 4 && !order.Contains(next)) order.Add(next);
            }
        foreach ((int x, int y) cell in order.Skip(4)) Play(Cell(cell.x, cell.y), "click 0");
        Play("wait 1");
        Assert.Equal(60, Cores.GetCoresCount());
        Assert.Contains("CoresCount: 60/60", ShowScreen());
        Assert.All(GameScenes.Data.Rewards.OfType<BlockReward>(), reward => Assert.False(reward.CanSelectReward()));
        Assert.False(GameScenes.Data.RewardsByName["Reward_DuplicateCores"].CanSelectReward());
        Assert.Empty(Host.Exceptions);
    }

    [Fact]
    public void CountRewardsDuplicateSwitchMoveAndWallCoresButNeverTheHQ()
    {
        Boot(Start);
        Scraps(100, 100, 100);
        Play("key E", "wait 1");
        Take("Reward_Block_Gatling");
        Play(Cell(2, 0), "click 0", "wait 1");
        Take("Reward_Block_Fuel");
        Play(Cell(3, 0), "click 0", "wait 1");
        Take("Reward_Block_Cannon");
        Play(Cell(-1, 0), "click 0", "wait 1");
        Assert.False(SceneSingleton<GameManager>.Instance.IsBuildingMode());

        Scraps(100, 100, 100, 100);
        Play("key E", "wait 1");
        // Duplicate: the HQ is no pick; a copy of the Gatling is built at (2, 1).
        Take("Reward_DuplicateCores");
        Play(Cell(0, 0), "click 0");
        Assert.False(Building.IsHoldingCore());
        Play(Cell(2, 0), "click 0", Cell(2, 1), "click 0", "wait 1");
        Assert.Equal("Core_Gatling", NameAt(2, 1));
        Assert.Equal(4, Cores.GetCoresCount());

        // Switch twice (the HQ is no pick): Gatling (2,0) with Cannon (-1,0), Fuel (3,0) with the copy (2,1).
        Take("Reward_SwitchCores");
        Play(Cell(0, 0), "click 0", Cell(2, 0), "click 0", Cell(-1, 0), "click 0", Cell(3, 0), "click 0", Cell(2, 1), "click 0", "wait 1");
        Assert.Equal("Core_Cannon", NameAt(2, 0));
        Assert.Equal("Core_Gatling", NameAt(-1, 0));
        Assert.Equal("Core_Fuel", NameAt(2, 1));
        Assert.Equal("Core_Gatling", NameAt(3, 0));

        // Move twice: not the HQ, nor the Cannon (2,0) that holds (3,0) to the HQ; (3,0) goes to (-1,1), (2,1) to (0,-1).
        Take("Reward_MoveCores");
        Play(Cell(0, 0), "click 0", Cell(2, 0), "click 0");
        Assert.False(Building.IsHoldingCore());
        Play(Cell(3, 0), "click 0", Cell(-1, 1), "click 0", Cell(2, 1), "click 0", Cell(0, -1), "click 0", "wait 1");
        Assert.Null(NameAt(3, 0));
        Assert.Equal("Core_Gatling", NameAt(-1, 1));
        Assert.Equal("Core_Fuel", NameAt(0, -1));

        // Wall twice: not the HQ; the Cannon and the Gatling at (-1, 0) get walls and their health.
        Take("Reward_WallCores");
        CoreController cannon = Object.FindObjectsOfType<CoreController>().First(c => c.GetCurrentCore().name == "Core_Cannon");
        float health = cannon.GetComponent<DestructibleObject>().GetMaxHealth();
        Play(Cell(0, 0), "click 0", Cell(2, 0), "click 0", Cell(-1, 0), "click 0", "wait 1");
        Assert.False(cannon.CanAddWall());
        Assert.Equal(health + 50, cannon.GetComponent<DestructibleObject>().GetMaxHealth());
        Assert.True(Cores.GetMainCoreController().CanAddWall());
        Assert.False(SceneSingleton<GameManager>.Instance.IsBuildingMode());
        Assert.Empty(Host.Exceptions);
    }

    [Fact]
    public void EachKindOfRewardDoesItsPart()
    {
        Boot(Start);
        System.Collections.Generic.Dictionary<string, Reward> rewards = GameScenes.Data.RewardsByName;
        PlayerDataStore store = Singleton<PlayerDataStore>.Instance;
        Core gatling = GameScenes.Data.Cores["Gatling"], cannon = GameScenes.Data.Cores["Cannon"];
        void Activate(string reward) { rewards[reward].ActivateReward(); Play("wait 0.5"); }

        // Block rewards (the first from its card) hand a core to place; a count reward walls two cores.
        Scraps(100, 100, 100);
        Play("key E", "wait 1");
        Object.FindObjectsOfType<RewardUIPanelController>().First(card => card.name == "RewardCard1").SetPanelReward(rewards["Reward_Block_Gatling"]);
        Play("button RewardCard1", Cell(2, 0), "click 0", "wait 1");
        Take("Reward_Block_Mines");
        Play(Cell(-1, 0), "click 0", "wait 1");
        Take("Reward_WallCores");
        Play(Cell(2, 0), "click 0", Cell(-1, 0), "click 0", "wait 1");
        Assert.Equal("Core_Gatling", NameAt(2, 0));
        Assert.Equal("Core_Mines", NameAt(-1, 0));
        Assert.False(CoreAt(2, 0).CanAddWall() || CoreAt(-1, 0).CanAddWall());
        Assert.False(SceneSingleton<GameManager>.Instance.IsBuildingMode());
        ProjectileTurretController gun = CoreAt(2, 0).GetCoreObject().GetComponent<ProjectileTurretController>();
        MinesTurretController mines = CoreAt(-1, 0).GetCoreObject().GetComponent<MinesTurretController>();

        // A percent reward and a cursed one change the store, the stats panel and what they drive.
        Activate("Reward_TurretsDamage");
        Activate("Reward_Cursed_FireRate");
        string stats = ShowScreen();
        Assert.Contains("PartDamage: +125%", stats);
        Assert.Contains("PartFireRate: +150%", stats);
        Assert.Contains("ShipSpeed: +75%", stats);
        Assert.Equal(UnityEngineSystem.CalcPercent(PlayerDataStore.GetDamageModifier(), 0.25f), Field<float>(gun, "damageModifier"));
        Assert.Equal(2.25f, Field<float>(SceneSingleton<PlayerMovement>.Instance, "enginePower"), 3);

        // Level-ups: the Gatling adds its damage percent; the mine field recharges in seconds (SLIPS 4).
        Activate("Reward_LevelUp_Gatling");
        Activate("Reward_LevelUp_Mines");
        Assert.Equal(1, store.GetLevelUpRewardsCount(gatling));
        Assert.Equal(UnityEngineSystem.CalcPercent(PlayerDataStore.GetDamageModifier(), 0.45f), Field<float>(gun, "damageModifier"), 4);
        Assert.Equal(1.5f, Field<float>(mines, "minesRechargeRate"), 4);
        Assert.Equal(9, Field<int>(mines, "maxMinesCount"));

        // HQ gun percents (no reward asset gives them here: the percent rewards' own call) are applied
        // without a turret level-up and survive the HQ gun swap (SLIPS 3).
        SceneSingleton<PlayerRewardsManager>.Instance.SelectPercentReward(RewardTypes.HQGunDamagePercent, 0.5f);
        SceneSingleton<PlayerRewardsManager>.Instance.SelectPercentReward(RewardTypes.HQGunRateOfFirePercent, 0.5f);
        SceneSingleton<PlayerRewardsManager>.Instance.SelectPercentReward(RewardTypes.HQGunRangePercent, 0.2f);
        Activate("Reward_HQ_Cannon");
        ProjectileTurretController hqGun = Field<ProjectileTurretController>(SceneSingleton<PlayerTurretManager>.Instance, "projectileTurretController");
        Assert.Same(cannon, SceneSingleton<PlayerTurretManager>.Instance.GetTurretCore());
        Assert.Equal(UnityEngineSystem.CalcPercent(PlayerDataStore.GetDamageModifier(), 0.5f), Field<float>(hqGun, "damageModifier"));
        Assert.Equal(((ProjectileCore)cannon).GetTurretRateOfFire(0.5f), Field<float>(hqGun, "turretRateOfFire"));
        Assert.Equal(((ProjectileCore)cannon).GetTurretRange(0.2f), Field<float>(hqGun, "turretRange"));
        Assert.Contains("HQDamage: +150%", ShowScreen());

        // HQ drones join the HQ; a plain reward does nothing.
        Activate("Reward_HQ_Drones");
        Activate("Reward_Nothing");
        string drones = ShowScreen();
        Assert.Contains("AttackDrones: 2", drones);
        Assert.Contains("TotalDrones: 4/30", drones);
        Assert.Empty(Host.Exceptions);
    }

    [Fact]
    public void AnEngineBesideACoreThatMovesToItsOtherSideFiresForItsNewSide()
    {
        Boot(Start);
        Scraps(100, 100);
        Play("key E", "wait 1");
        Take("Reward_Block_Gatling");
        Building.SpawnShipPiece(GameScenes.Data.Cores["Gatling"]);
        // Seeded, so the cell (2, 2) gets an engine rather than an antenna: with one core beside it,
        // below, it fires when moving down.
        Play(Cell(2, 1));
        Random.InitState(3);
        Play("click 0", Cell(-1, 0), "click 0", "wait 1");
        Engine engine = Object.FindObjectsOfType<Engine>().Single(e => e.transform.localPosition == new Vector3(2, 2, 0));
        ParticleSystem flame = Field<ParticleSystem>(engine, "engineParticle");

        // The Gatling moves to (1, 2), left of the cell: the engine turns and fires when moving left.
        Take("Reward_MoveCores");
        Play(Cell(2, 1), "click 0", Cell(1, 2), "click 0", Cell(-1, 0), "click 0", Cell(-1, 1), "click 0", "wait 1");
        Assert.Equal("Core_Gatling", NameAt(1, 2));
        Play("down A", "wait 0.2");
        Assert.True(flame.isPlaying);
        Play("up A", "down S", "wait 0.2");
        Assert.False(flame.isPlaying);
        Play("up S");
        Assert.Empty(Host.Exceptions);
    }

    [Fact]
    public void ACoreThatIsNotPartOfTheShipIsNeitherMovedNorSwitched()
    {
        Boot(Start);
        Scraps(100, 100, 100);
        Play("key E", "wait 1");
        Take("Reward_Block_Gatling");
        Play(Cell(2, 0), "click 0", "wait 1");
        // A core on the ship's layer that the ship does not hold, under cell (4, 3).
        CoreController other = MasterPool.CreateNew(PrefabTypes.Object_ShipPart, null).GetComponent<CoreController>();
        other.transform.position = Player + new Vector3(3.5f, 2.5f, 0);

        Take("Reward_MoveCores");
        Play(Cell(4, 3), "wait 0.2", "click 0", Cell(2, 0), "click 0", Cell(-1, 0), "click 0", "wait 1");
        Assert.Equal("Core_Gatling", NameAt(-1, 0));
        Take("Reward_SwitchCores");
        Play(Cell(4, 3), "click 0", "wait 0.2");
        Assert.True(Building.HasSwitches());
        Assert.Empty(Host.Exceptions);
    }

    [Fact]
    public void AShieldShowsItsRangeAgainWhenPickedAfterItIsBuilt()
    {
        Boot(Start);
        OpenPack();
        Take("Reward_Block_Shield");
        Play(Cell(2, 0), "click 0", "wait 1");
        GameObject range = Field<GameObject>(CoreAt(2, 0).GetCoreObject().GetComponent<ShieldTurretController>(), "turretRange");
        Assert.False(range.activeSelf);

        // A count reward: the pointer on the shield selects it and shows its range.
        OpenPack();
        Take("Reward_DuplicateCores");
        Play(Cell(2, 0), "wait 0.2");
        Assert.True(range.activeSelf);
        Assert.Empty(Host.Exceptions);
    }

    [Fact]
    public void AMineFieldGivesEachSectionAMineInTurnAndTakesEachSectionsMinesOnceWhenShotDown()
    {
        // Seven mine level-ups: 27 mines at most, one each physics step, over the 24 sections of the ring.
        Boot(Start);
        for (int i = 0; i < 7; i++) GameScenes.Data.RewardsByName["Reward_LevelUp_Mines"].ActivateReward();
        OpenPack();
        Take("Reward_Block_Mines");
        Play(Cell(-1, 0), "click 0", "wait 1");
        MinesSectionManager[] sections = CoreAt(-1, 0).GetComponentsInChildren<MinesSectionManager>();
        Assert.Equal(24, sections.Length);
        Assert.Equal(27, sections.Sum(x => x.GetMinesCount()));
        Assert.All(sections, x => Assert.InRange(x.GetMinesCount(), 1, 2));

        // Each section's mines go once: the mines alive count of the achievements is back at zero.
        CoreAt(-1, 0).GetComponent<DestructibleObject>().TakeFullDamage();
        Play("wait 0.5");
        Assert.Equal(0, Field<System.Collections.Generic.Dictionary<AchievementTypes, int>>(GameAchievementsManager.Instance, "AchievementTypesDictionary")[AchievementTypes.minesCount]);
        Assert.Empty(Host.Exceptions);
    }

    [Fact]
    public void APickedUpPackOpensAsItselfThoughAnotherPackDropsBeforeItIsOpened()
    {
        Boot(Start);
        RewardSystemManager rewards = SceneSingleton<RewardSystemManager>.Instance;
        RewardPack weapons = GameScenes.Data.RewardPacks[0], systems = GameScenes.Data.RewardPacks[1];

        // A weapons pack dropped at the ship, as a destroyed station drops it: the scraper drones bring it in.
        rewards.SpawnRewardPack(Player, weapons, RarityTypes.Common);
        for (int i = 0; i < 20 && rewards.GetAvilableRewardsCount() == 0; i++) Play("wait 0.5");
        Assert.Equal(1, rewards.GetAvilableRewardsCount());

        // A systems pack drops far off before the queued one is opened: the cards are still the weapons pack's (the last
        // may be the pack core, which any pack offers).
        rewards.SpawnRewardPack(Player + new Vector3(40, 0, 0), systems, RarityTypes.Common);
        Play("key E", "wait 1");
        Reward[] cards = Object.FindObjectsOfType<RewardUIPanelController>().Select(card => Field<Reward>(card, "reward")).ToArray();
        Assert.Contains(cards[0], weapons.packRewardsList);
        Assert.DoesNotContain(cards, systems.packRewardsList.Contains);
        Assert.Empty(Host.Exceptions);
    }
}
