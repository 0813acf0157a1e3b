/*
 * Drives the car shop by pressing the actions its screens send, then checks the saved profile and
 * the buttons' enabled state. Every test starts the same way: back to the profiles and a new
 * profile in Slot, which the tutorial leaves on the first-car screen. Confirm wraps each shop
 * action that needs a yes on a popup. OwnFirstCarInTheCarShop finishes the tutorial purchase,
 * moves to the career car screen and sets the cash to a known amount. The tests then cover buying,
 * refused buying, upgrading to the maximum, partial repair and refuel, and a paint choice that is
 * saved.
 */
using GameEngine;
using GameEngine.Racer;
using GameEngine.Racer.Components;
using GameEngine.Racer.Constants;
using GameEngine.Racer.Events;
using Xunit;

namespace Racer.Tests
{
    /// <summary>
    /// The car shop through the events its screens send, on a new profile in slot 2
    /// that each test makes anew.
    /// </summary>
    [Collection("game")]
    public class CarShopTests
    {
        /// <summary>
        /// Used both for NewProfile and for SetSelectedProfileId on the save read back from disk,
        /// so those two calls always use the same profile.
        /// </summary>
        private const int Slot = 1;
        private readonly GameFixture m_game;

        public CarShopTests(GameFixture game)
        {
            m_game = game;
            m_game.BackToProfiles();
            // A new profile, then its slot: the tutorial sends it to the first car screen.
            m_game.NewProfile(Slot, "SHOP");
        }

        /// <summary>A shop button, then yes on the confirmation popup it opened.</summary>
        private void Confirm(EInkPressAction action, TargetConstantsId target = TargetConstantsId.TCI_UNKNOWN)
        {
            m_game.Press(action, ScreenEnum.SE_UNKNOWN, target);
            // The action must open the confirmation popup, or the yes below would press nothing.
            Assert.True(m_game.IsOnStack(ScreenEnum.SE_POPUP_DEFAULT));
            m_game.Press(EInkPressAction.EIPA_GENERIC_YES);
            // The popup must be gone after yes, so the next press goes to the shop screen.
            Assert.False(m_game.IsOnStack(ScreenEnum.SE_POPUP_DEFAULT));
        }

        /// <summary>
        /// Every save read and write in these tests goes through the global save game.
        /// </summary>
        private static SaveGame Save => Globals.s_saveGame;

        /// <summary>The first car bought in the tutorial, then the career car screen with cash.</summary>
        private void OwnFirstCarInTheCarShop(int cash)
        {
            Confirm(EInkPressAction.EIPA_CAR_BUY);
            Assert.True(m_game.IsOnStack(ScreenEnum.SE_MAIN_MENU));
            m_game.Press(EInkPressAction.EIPA_GOTO_SCREEN, ScreenEnum.SE_CAREERMODE_MAP);
            m_game.Press(EInkPressAction.EIPA_GOTO_TAB_RIGHT, ScreenEnum.SE_CAREERMODE_CAR_INT);
            Assert.True(m_game.IsOnStack(ScreenEnum.SE_CAREERMODE_CAR_INT));
            // Spends all current cash and then adds the amount asked for. The cash is then exactly
            // cash, whatever the tutorial purchase left.
            Save.SpentProfileCash(Save.GetPlayerCash());
            Save.AddProfileCash(cash);
        }

        [Fact]
        public void TutorialBuysTheFirstCarForItsPriceAndReachesTheMainMenu()
        {
            Assert.True(m_game.IsOnStack(ScreenEnum.SE_CAR_NEW));
            Assert.False(Save.WasAnyCarPurchased());
            int cash = Save.GetPlayerCash();
            // Price and cash are read before the purchase, so the assertion below can check that
            // exactly the price was taken.
            int price = Save.GetCarPrice((int)CarType.ECT_TESTOSTERANDO);

            Confirm(EInkPressAction.EIPA_CAR_BUY);

            Assert.Equal(cash - price, Save.GetPlayerCash());
            Assert.True(Save.IsCarPurchased((int)CarType.ECT_TESTOSTERANDO));
            Assert.Equal((int)CarType.ECT_TESTOSTERANDO, Save.GetCurrentSelectedCar());
            Assert.True(Save.IsTutorialFinished());
            Assert.True(m_game.IsOnStack(ScreenEnum.SE_MAIN_MENU));
        }

        [Fact]
        public void TooLittleCashDisablesBuyAndBuysNothing()
        {
            // Holds the button object itself, so its Enable reflects each later press on the
            // screen.
            InkObject buy = GameFixture.Element(ScreenEnum.SE_CAR_NEW, "btn_buy");
            Assert.True(buy.Enable);
            int cash = Save.GetPlayerCash();

            // The next car is ECT_INTRUDER, which must cost more than the player has. Buy then
            // opens the one-button popup instead of a confirmation.
            m_game.Press(EInkPressAction.EIPA_CAR_NEXT);
            Assert.True(Save.GetCarPrice((int)CarType.ECT_INTRUDER) > cash);
            Assert.False(buy.Enable);
            m_game.Press(EInkPressAction.EIPA_CAR_BUY);
            Assert.True(m_game.IsOnStack(ScreenEnum.SE_POPUP_DEFAULT_ONE_BTN));
            m_game.Press(EInkPressAction.EIPA_HIDE_POPUP);

            Assert.Equal(cash, Save.GetPlayerCash());
            Assert.False(Save.WasAnyCarPurchased());
            Assert.False(Save.IsCarPurchased((int)CarType.ECT_INTRUDER));
            m_game.Press(EInkPressAction.EIPA_CAR_PREVIOUS);
            Assert.True(buy.Enable);
        }

        [Fact]
        public void UpgradeRaisesTheStatAndTakesItsCostUpToTheMaximum()
        {
            OwnFirstCarInTheCarShop(100000);
            int car = (int)CarType.ECT_TESTOSTERANDO;
            InkObject upgrade = GameFixture.Element(ScreenEnum.SE_CAR_STATS_UPGRADE, "btn_upgrade_engine");
            // Upgrades until the engine stat is at its maximum, with 12 as a bound. Each pass must
            // raise the stat by exactly 1 and take the cost read before it.
            for (int i = 0; i < 12 && !Save.IsCarEngineStatsMax(car); i++)
            {
                Assert.True(upgrade.Enable);
                int stat = Save.GetCarEngineStats(car), cost = Save.GetCarEngineUpgradeCost(car), cash = Save.GetPlayerCash();
                Confirm(EInkPressAction.EIPA_CAR_UPGRADE, TargetConstantsId.TCI_ENGINE);
                Assert.Equal(stat + 1, Save.GetCarEngineStats(car));
                Assert.Equal(cash - cost, Save.GetPlayerCash());
            }

            Assert.Equal(CarDefaultConfigs.s_accelerationStepsMax[car], Save.GetCarEngineStats(car));
            // Once the stat is at its maximum, the cost reads SaveGame.SPECIAL_COST.
            Assert.Equal(SaveGame.SPECIAL_COST, Save.GetCarEngineUpgradeCost(car));
            Assert.False(upgrade.Enable);
            int maxedCash = Save.GetPlayerCash();
            // At the maximum the popup still opens and closes, but the stat and the cash stay the
            // same.
            Confirm(EInkPressAction.EIPA_CAR_UPGRADE, TargetConstantsId.TCI_ENGINE);
            Assert.Equal(CarDefaultConfigs.s_accelerationStepsMax[car], Save.GetCarEngineStats(car));
            Assert.Equal(maxedCash, Save.GetPlayerCash());
        }

        [Fact]
        public void RepairAndRefuelWithTooLittleCashArePartial()
        {
            OwnFirstCarInTheCarShop(100);
            int car = (int)CarType.ECT_TESTOSTERANDO;
            // What a race leaves: damage 0.8 and 0.4 of the tank.
            Save.IncreaseSelectedCarDamage(car, 0.8f);
            // Takes 0.6 from the tank, which leaves the 0.4 that the refuel check below starts
            // from.
            Save.DecreaseCarFuel(car, 0.6f);
            int repairCost = Save.GetCarRepairCost(car);
            Assert.True(repairCost > 100);

            Confirm(EInkPressAction.EIPA_CAR_REPAIR);
            Assert.Equal(0, Save.GetPlayerCash());
            // With too little cash all of it goes, and damage falls in proportion. If repairCost
            // is 200, 100 cash removes 0.8 × 100 / 200 = 0.4, which leaves 0.4. The check is to 2
            // decimals.
            Assert.Equal(0.8f - 0.8f * 100 / repairCost, Save.GetCarDamage(car), 2);

            Save.AddProfileCash(60);
            int refuelCost = Save.GetCarRefuelCost(car);
            Assert.True(refuelCost > 60);
            Confirm(EInkPressAction.EIPA_CAR_REFUEL);
            Assert.Equal(0, Save.GetPlayerCash());
            // Refuelling works the same way. If refuelCost is 120, 60 cash adds 0.6 × 60 / 120 =
            // 0.3, which gives 0.7.
            Assert.Equal(0.4f + 0.6f * 60 / refuelCost, Save.GetCarFuel(car), 2);
        }

        [Fact]
        public void PaintChosenInThePaintPopupIsKeptInTheSavedProfile()
        {
            // Starts with no cash, so the paint choice below is checked with a cash balance of 0.
            OwnFirstCarInTheCarShop(0);
            m_game.Press(EInkPressAction.EIPA_SHOW_POPUP_INSTANTLY, ScreenEnum.SE_POPUP_CAR_PAINT);
            var colors = (InkOptionGroup)GameFixture.Element(ScreenEnum.SE_POPUP_CAR_PAINT, "colors");

            ((InkOption)colors.OptionButtons.m_elements[3].Value).EmulateButtonPressed();
            m_game.Press(EInkPressAction.EIPA_HIDE_POPUP_INSTANTLY);
            Assert.Equal(3, Save.GetCarColor((int)CarType.ECT_TESTOSTERANDO));

            // The next save point (a race's end, exit, ...) writes it.
            Globals.s_dataController.SaveData();
            // Reads the written save into a new SaveGame. Its car colours are per profile, so Slot
            // has to be selected before the colour is read.
            SaveGame saved = GameFixture.ReadSave();
            saved.SetSelectedProfileId(Slot);
            Assert.Equal(3, saved.GetCarColor((int)CarType.ECT_TESTOSTERANDO));
        }
    }
}
