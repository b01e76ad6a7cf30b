/*
 * Drives the poker room scene against the test server, checking both what the client shows and
 * what the server records. The constructor registers BuildRoom as the builder for build index 2,
 * and also builds the sit-down and Sit'n'Go winner windows. BuildRoom wires nine seats, the seat
 * mover, the table manager, the sit-out controls and the bet and raise sliders into the fields
 * below. Each test calls Enter first, because PickSeat, SitIn, SitDown and the assertions read
 * fields that BuildRoom fills when the room scene loads.
 */
using System.Linq;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;

/// <summary>Buy in, bet / raise, sit out, seat rotation, Sit&amp;Go winners, jackpot cards in a room.</summary>
public class RoomTests : GameTest
{
    /// <summary>
    /// Indexed by place id, so seats[i] is server place i. These are filled by BuildRoom, so they
    /// are only valid after Enter has reached the room.
    /// </summary>
    PlaceGame[] seats;
    UsersMover mover;
    RoomGameManager table;
    Toggle sitOut;
    /// <summary>
    /// These are kept only so tests can check which panel or button is active.
    /// </summary>
    GameObject checkBox, raisePanel, betPanel, allIn;
    SliderDataController slider;
    RaiseBetMenuController raise, bet;

    public RoomTests()
    {
        // Enter waits for build index 2, so this builder produces every field the tests use.
        Scenes[2] = BuildRoom;
        // The two AddRateButtons are created in the order less, then more, and the buy-in test
        // picks them by index 0 and 1 from GetComponentsInChildren, so this order matters.
        Window(WindowType.SitDown, root =>
        {
            RalriRen.SitDownController dialog = root.AddComponent<RalriRen.SitDownController>();
            dialog.textRate = Add<tk2dTextMesh>("rate", root.transform);
            dialog.textBallanse = Add<tk2dTextMesh>("balance", root.transform);
            dialog.minRateText = Add<tk2dTextMesh>("min", root.transform);
            dialog.maxReteText = Add<tk2dTextMesh>("max", root.transform);
            dialog.scrollbar = Add<tk2dUIScrollbar>("scrollbar", root.transform);
            Add<AddRateButton>("less", root.transform).ident = AddRateButton.Ident.Left;
            Add<AddRateButton>("more", root.transform).ident = AddRateButton.Ident.Right;
            Button<SitInButton>("sitIn", root.transform);
        });
        Window(WindowType.SNGWinner, root =>
        {
            SNG_Winner winner = root.AddComponent<SNG_Winner>();
            winner.place = Add<Text>("place", root.transform);
            winner.playerName = Add<Text>("name", root.transform);
            winner.amount = Add<Text>("amount", root.transform);
            Button<CloseSNGPopUp_Button>("close", root.transform);
        });
    }

    /// <summary>
    /// Each Slots array places its nine objects 10 units apart on x, so slot i sits at x = 10 * i.
    /// The rotation test reads seat positions through this: x 40 means slot 4.
    /// </summary>
    void BuildRoom()
    {
        const int n = 9;
        // Both objects are created with false and activated only at the end, after their
        // components are wired.
        GameObject moverGo = Go("UsersMover", null, false), tableGo = Go("Table", null, false);
        mover = moverGo.AddComponent<UsersMover>();
        GameObject[] Slots(string name) => Enumerable.Range(0, n).Select(i => { GameObject g = Go(name + i); g.transform.position = new Vector3(10 * i, 0, 0); return g; }).ToArray();
        mover.rateShapesPositions = Slots("shapeAt").Select(g => g.transform).ToArray();
        mover.chipsTargets = Slots("chipsAt").Select(g => g.transform).ToArray();
        mover.dealerPos = Slots("dealerAt").Select(g => g.transform).ToArray();
        mover.blindsPos = Slots("blindsAt").Select(g => g.transform).ToArray();
        mover.userPositions = Slots("seatAt");
        seats = new PlaceGame[n];
        for (int i = 0; i < n; i++)
        {
            // Each seat starts on its own slot position and takes placeId i. rootObject is the
            // occupied view and freePlace the empty-seat marker; tests check one or the other.
            seats[i] = Go("seat" + i, null, false).AddComponent<PlaceGame>();
            seats[i].transform.position = mover.userPositions[i].transform.position;
            seats[i].placeId = i;
            seats[i].rootObject = Go("player", seats[i].transform, false);
            seats[i].freePlace = Go("free", seats[i].transform);
            UserViewController view = seats[i].rootObject.AddComponent<UserViewController>();
            view.myName = Add<Text>("name", view.transform);
            // staticElementsID starts equal to the seat index. After rotation the test expects
            // seat 7's value to become 4.
            view.staticElementsID = i;
            view.shape = Go("shape");
            view.dealer = Go("dealer");
            view.blinds = Go("blinds");
            view.targetChips = Go("chips");
            seats[i].gameObject.SetActive(true);
        }
        // The mover's arrays are parallel to seats by index, so mover.controllers[7] and
        // mover.userFrames[7] both belong to seats[7].
        mover.controllers = seats.Select(s => s.rootObject.GetComponent<UserViewController>()).ToArray();
        mover.userFrames = seats.Select(s => s.rootObject).ToArray();
        mover.movementObject = seats.Select(s => s.gameObject).ToArray();
        mover.smallPhoto = Enumerable.Range(0, n).Select(i => Add<Image>("photo", null)).ToArray();
        mover.smallFrame = Enumerable.Range(0, n).Select(i => Add<Image>("frame", null)).ToArray();
        table = tableGo.AddComponent<RoomGameManager>();
        table.placesGame = seats;
        // This is a 2x2 sprite used as the table's blank card; the jackpot test compares the shown
        // card sprites against this instance.
        table.blankCard = Sprite.Create(new Texture2D(2, 2, TextureFormat.RGB24, false), new Rect(0, 0, 2, 2), Vector2.zero);
        moverGo.SetActive(true);
        tableGo.SetActive(true);

        GameObject left = Go("LeftUI", null, false);
        LeftUIController leftUI = left.AddComponent<LeftUIController>();
        sitOut = leftUI.sitOutToggle = left.AddComponent<Toggle>();
        SitOutButton sitOutButton = left.AddComponent<SitOutButton>();
        // Every value change is forwarded to SitOutButton.OnToggle, so setting sitOut.isOn in a
        // test is enough to reach the server.
        sitOut.onValueChanged.AddListener(on => sitOutButton.OnToggle(sitOut));
        left.SetActive(true);
        // The check box stays inactive until the sit-out test activates it.
        checkBox = Go("SitOutCheckBox", null, false);
        checkBox.AddComponent<SitOutCheckBox>();
        Add<tk2dUIToggleButton>("toggle", checkBox.transform);

        GameObject sliders = Go("Sliders", null, false), raiseGo = Go("Raise", null, false);
        slider = sliders.AddComponent<SliderDataController>();
        slider.meshRase = Add<Text>("raise", sliders.transform);
        slider.viewerMeshRase = Add<Text>("raiseViewer", sliders.transform);
        slider.meshBet = Add<Text>("bet", sliders.transform);
        slider.viewerMeshBet = Add<Text>("betViewer", sliders.transform);
        raisePanel = Go("RaisePanel", null, false);
        betPanel = Go("BetPanel", null, false);
        // The sliders are parented to their panels, so panel visibility tells which slider is
        // live.
        slider.raseSlider = Add<Slider>("raiseSlider", raisePanel.transform);
        slider.betSlider = Add<Slider>("betSlider", betPanel.transform);
        foreach (Slider s in new[] { slider.raseSlider, slider.betSlider })
        {
            s.gameObject.AddComponent<SlederToDefault>();
            // SetData runs on every value change, so slider.amount is updated as soon as a test
            // assigns a value.
            s.onValueChanged.AddListener(slider.SetData);
        }
        GameObject change = Go("Change", raisePanel.transform, false);
        ChangeButton changeButton = change.AddComponent<ChangeButton>();
        changeButton.raiseBetButton = Go("raiseButton", change.transform);
        // All-in starts hidden; the raise test expects it to appear only with the slider at its
        // top.
        changeButton.allinButton = allIn = Go("allIn", change.transform, false);
        RaiseController raiseController = raiseGo.AddComponent<RaiseController>();
        raiseController.raisePanel = raisePanel;
        raiseController.betPanel = betPanel;
        sliders.SetActive(true);
        raiseGo.SetActive(true);
        change.SetActive(true);
        raise = Add<RaiseBetMenuController>("raiseMenu", null);
        bet = Add<RaiseBetMenuController>("betMenu", null);
        bet.init = RaiseBetMenuController.Init.Bet;
    }

    /// <summary>
    /// Any scene other than index 1, including being in the room already, calls StartGame first. It
    /// then joins the room, waits for scene 2 and runs two frames before the test reads the room.
    /// </summary>
    void Enter(string roomId, string password = "", string device = MainDevice)
    {
        if (SceneManager.GetActiveScene().buildIndex != 1) StartGame(device);
        Provider.Instance.ConnectionManager.GetJoinRoom(roomId, password, "poker");
        Assert.True(Until(() => SceneManager.GetActiveScene().buildIndex == 2));
        EngineHost.RunFrames(2);
    }

    /// <summary>
    /// One frame after the click lets the sit-down dialog open before its singleton is read.
    /// </summary>
    RalriRen.SitDownController PickSeat(int seat)
    {
        seats[seat].Click();
        EngineHost.RunFrame();
        return Singleton<RalriRen.SitDownController>.Instance;
    }

    void SitIn(RalriRen.SitDownController dialog)
    {
        Click(dialog.GetComponentInChildren<SitInButton>());
    }

    /// <summary>
    /// Returns null while the server has no seat at that place, so Until can poll for a seat to
    /// appear.
    /// </summary>
    GameServer.Seat Seat(string roomId, int place) => Server.Room(roomId).seats.TryGetValue(place, out GameServer.Seat s) ? s : null;

    [Fact]
    public void BuyInDialogSitsThePlayerDownOrRebuysAndTheServerTakesTheChips()
    {
        Enter("r1");
        Assert.True(seats[0].rootObject.activeSelf);
        Assert.Equal("Carl", seats[0].rootObject.GetComponent<UserViewController>().myName.text);
        Assert.True(seats[3].freePlace.activeSelf);
        Assert.Null(table.playerController);
        RalriRen.SitDownController dialog = PickSeat(3);
        Assert.Equal(3, table.selectedPlace);
        // These are the table minimum 100, maximum 2000, default rate 100 and user 1's balance
        // 51500.
        Assert.Equal(("100", "2000", "100", "51500"), (dialog.minRateText.text, dialog.maxReteText.text, dialog.textRate.text, dialog.textBallanse.text));
        AddRateButton more = dialog.GetComponentsInChildren<AddRateButton>()[1];
        more.Click();
        more.Click();
        // Each arrow click moves the rate by 19 here: 100 becomes 119, then 138, and one "less"
        // click returns it to 119.
        Assert.Equal("138", dialog.textRate.text);
        dialog.GetComponentsInChildren<AddRateButton>()[0].Click();
        Assert.Equal("119", dialog.textRate.text);
        dialog.scrollbar.Value = 0.5f;
        // The scrollbar maps linearly onto 100..2000: 100 + 0.5 × 1900 = 1050.
        Assert.Equal("1050", dialog.textRate.text);
        SitIn(dialog);
        Assert.True(Until(() => table.playerController != null));
        // The server stack is 1050 and the balance drops by the same amount: 51500 − 1050 = 50550.
        Assert.Equal((1050m, 50550m, UserState.SitIn), (Seat("r1", 3).stack, Server.User(1).balance, Player.userState));
        Assert.True(Until(() => Player.Balance == 50550m));
        Assert.False(IsOpen(WindowType.SitDown));
        Assert.All(seats, s => Assert.False(s.freePlace.activeSelf));
        // a rebuy: up to the table maximum less the 1050 on the table
        dialog = PickSeat(3);
        // Here the range is 100..950, the maximum less the 1050 already seated, so 0.2 gives 100 +
        // 0.2 × 850 = 270.
        dialog.scrollbar.Value = 0.2f;
        Assert.Equal("270", dialog.textRate.text);
        SitIn(dialog);
        Assert.True(Until(() => table.GetUserChips() == 1320m));
        // The stack becomes 1050 + 270 = 1320, and the balance 50550 − 270 = 50280.
        Assert.Equal((1320m, 50280m), (Seat("r1", 3).stack, Server.User(1).balance));
    }

    /// <summary>
    /// The first row is a password room whose maximum exceeds that device's balance, so the top of
    /// the scrollbar gives the capped 6000 and leaves 0. The second row is Sit'n'Go room r4.
    /// </summary>
    [Theory]
    [InlineData("device-frank-0007", "r3", "secret", "10000", "6000", 0)]
    [InlineData(MainDevice, "r4", "", "1000", "1500", 50600)]
    public void BuyInIsCappedByTheBalanceAndSitNGoPaysItsEntry(string device, string roomId, string password, string max, string stack, int balance)
    {
        Enter(roomId, password, device);
        RalriRen.SitDownController dialog = PickSeat(1);
        Assert.Equal(max, dialog.maxReteText.text);
        dialog.scrollbar.Value = 1;
        // In r4 the top of the scrollbar shows the maximum itself; in other rooms it shows the
        // capped stack.
        Assert.Equal(roomId == "r4" ? max : stack, dialog.textRate.text);
        SitIn(dialog);
        Assert.True(Until(() => Seat(roomId, 1) != null));
        // The user is found by device id, so each row checks the balance of the device it entered
        // with.
        Assert.Equal((stack, balance), (Seat(roomId, 1).stack.ToString(), (int)Server.Users.First(u => u.deviceId == device).balance));
    }

    /// <summary>
    /// Sits down through the connection manager directly, skipping the dialog.
    /// </summary>
    void SitDown(decimal amount, int seat)
    {
        Provider.Instance.ConnectionManager.SitDown(amount, seat);
        Assert.True(Until(() => table.playerController != null));
    }

    [Fact]
    public void BetAndRaiseKeepTheAmountInRangeAndOfferAllInAtTheTop()
    {
        Enter("r1");
        SitDown(1000, 3);
        bet.Click();
        Assert.True(betPanel.activeSelf && !raisePanel.activeSelf);
        // With a 1000 stack, both panels start at 10.
        Assert.Equal(10m, slider.amount);
        slider.betSlider.value = 0.37f;
        // Both expected amounts, 375 here and 205 below, sit on steps of 5 within 10..1000.
        Assert.Equal(375m, slider.amount);
        raise.Click();
        Assert.True(raisePanel.activeSelf && !betPanel.activeSelf);
        // Switching to raise resets both the amount and the slider to the bottom.
        Assert.Equal((10m, 0f), (slider.amount, slider.raseSlider.value));
        slider.raseSlider.value = 1;
        Assert.Equal(1000m, slider.amount);
        Assert.True(allIn.activeSelf);
        Assert.Equal("All In", slider.viewerMeshRase.text);
        slider.raseSlider.value = 0.2f;
        Assert.False(allIn.activeSelf);
        Assert.Equal(205m, slider.amount);
        // a raise after a bet of 17 starts at 27, off the steps of 5: just above it stays 27
        Player.gameInfo.lastBetAmount = 17;
        raise.Click();
        slider.raseSlider.value = 0.001f;
        Assert.Equal(27m, slider.amount);
    }

    /// <summary>
    /// Counts every incoming hello so the test can tell the join's hello from the one queued on
    /// return.
    /// </summary>
    [Fact]
    public void SitOutGoesToTheServerAndTheOwnHelloClearsTheCheckBox()
    {
        StartGame();
        int hellos = 0;
        Provider.Instance.EventManager.OnMessage += (s, m) => hellos += m.message == IncommingMessage.hello ? 1 : 0;
        Enter("r1");
        SitDown(1000, 3);
        Assert.True(Until(() => hellos == 1), "the join's hello");
        sitOut.isOn = true;
        Assert.True(Until(() => Seat("r1", 3).sitOut));
        sitOut.isOn = false;
        // coming back queues a hello too: it is handled before the check box is shown
        Assert.True(Until(() => !Seat("r1", 3).sitOut && hellos == 2));
        // Showing and ticking the check box sets up the case the server's hello must clear.
        checkBox.SetActive(true);
        tk2dUIToggleButton toggle = checkBox.GetComponentInChildren<tk2dUIToggleButton>();
        toggle.IsOn = true;
        sitOut.isOn = true;
        Assert.True(Until(() => Seat("r1", 3).sitOut));
        // A hello for user 1 is expected to hide the check box, bring the seat back from sit-out
        // and untick the toggle.
        Server.PostEvent(1, "{\"type\":\"message\",\"message\":\"hello\",\"userId\":1}");
        Assert.True(Until(() => !checkBox.activeSelf && !Seat("r1", 3).sitOut));
        Assert.False(toggle.IsOn);
    }

    /// <summary>
    /// Watching without a seat, the mover targets 4. The fixed DeltaTime makes the animated turn
    /// advance by a known step each frame.
    /// </summary>
    [Fact]
    public void TheTableTurnsTheOwnSeatIntoFocusAnimatedAndAtOnce()
    {
        Enter("r1");
        Assert.Equal(4, mover.rotateTo);
        EngineHost.DeltaTime = 1f / 60;
        SitIn(PickSeat(7));
        Assert.True(Until(() => mover.rotateTo == 7 && !mover.smallFrame[0].gameObject.activeSelf));
        Assert.Equal(4, mover.controllers[7].staticElementsID);
        // Seat 7 now stands on slot 4 (x 40), and seat 0 moved the same three slots round, 0 − 3
        // mod 9 = slot 6 (x 60).
        Assert.Equal((40f, 60f, 40f), (seats[7].transform.position.x, seats[0].transform.position.x, mover.controllers[7].targetChips.transform.position.x));
        // The own seat's frame is scaled to 1.1 and the others to 0.9.
        Assert.Equal(1.1f, mover.userFrames[7].transform.localScale.x, 3);
        Assert.Equal(0.9f, mover.userFrames[0].transform.localScale.x, 3);
        // Re-entering while seated gives the turned layout straight after Enter, without
        // animating.
        Enter("r1");
        Assert.Equal((7, 4), (mover.rotateTo, mover.controllers[7].staticElementsID));
        Assert.Equal(40f, seats[7].transform.position.x);
    }

    [Fact]
    public void AJackpotWinnerInARoomShowsTheWinningCardsFromTheDeck()
    {
        // Borrows the jackpot window builder from BonusClubTests.
        Window(WindowType.JackpotWinner, BonusClubTests.JackpotWindow);
        Enter("r1");
        Server.PostEvent(1, "{\"type\":\"jackpot_winner\",\"name\":\"Ann\",\"combination\":\"Royal Flush\",\"amount\":\"1250000\",\"photo\":\"\",\"cards\":[\"ACE_HEARTS\",\"KING_HEARTS\"]}");
        Assert.True(Until(() => IsOpen(WindowType.JackpotWinner), 5));
        // Every card of the jackpot popup must be active and show the table's blank card sprite.
        Assert.All(Object.FindObjectOfType<JackpotWinner>().cards, c => Assert.True(c.gameObject.activeSelf && c.sprite == table.blankCard));
    }

    [Fact]
    public void SitNGoWinnersShowOneAfterAnotherAndFirstPlaceLeavesTheRoom()
    {
        Enter("r4");
        // Second place (1000 chips) is posted before first place (500 chips).
        foreach (int place in new[] { 2, 1 })
            Server.PostEvent(1, "{\"type\":\"sng_winner\",\"amount\":\"" + place * 500 + "\",\"balance\":\"1\",\"playerId\":\"9\",\"name\":\"Ann\",\"roomId\":\"r4\",\"place\":" + place + ",\"photo\":\"\"}");
        // Only one winner popup counts as shown at a time.
        Assert.True(Until(() => Player.WinnerCount == 1));
        SNG_Winner shown = Object.FindObjectOfType<SNG_Winner>();
        Assert.Equal(("2 place in Sit'n'Go", "Ann", "1000 Chips"), (shown.place.text, shown.playerName.text, shown.amount.text));
        Click(shown.GetComponentInChildren<CloseSNGPopUp_Button>());
        EngineHost.RunFrame();
        shown = Object.FindObjectOfType<SNG_Winner>();
        Assert.Equal("1 place in Sit'n'Go", shown.place.text);
        // Closing the second-place popup shows first place and keeps the room open.
        Assert.Equal(2, SceneManager.GetActiveScene().buildIndex);
        Click(shown.GetComponentInChildren<CloseSNGPopUp_Button>());
        // Closing first place returns to the lobby, and the server no longer lists user 1 as
        // joined to r4.
        Assert.True(Until(() => SceneManager.GetActiveScene().buildIndex == 1));
        Assert.DoesNotContain(1, Server.Room("r4").joined);
    }
}
