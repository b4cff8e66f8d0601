using System;
using System.Collections.Generic;
using System.Linq;
using JallaNo.JaldeBex.GUI;
using JallaNo.Spoke.FieldObjects;
using UnrealEstate.Screens;

namespace UnrealEstate.Tests
{
    /// <summary>
    /// Plays the local player's part the way a player clicks: a button is pressed through its Interact event,
    /// a card through Card.OnClick, twice (select, then play), as MainGame does on a mouse click.
    /// </summary>
    public static class GameDriver
    {
        public static void Press(Screen screen, string elementName)
        {
            ((Control)screen.Elements.First(e => e.Name == elementName)).OnInteract(null);
        }

        // A card acts on the click that finds it selected; the click before selects it
        public static void Click(UnrealEstateGame game, Card card)
        {
            var main = (MainGame)game.GameScreen;
            // Only an unselected card gets the extra selecting click, so a card already selected
            // is played by the single call below.
            if (!card.Selected)
                card.OnClick(game, main.LocalPlayer.ID, card);
            card.OnClick(game, main.LocalPlayer.ID, card);
        }

        // A mouse click, which MainGame hands to the card only while input is not paused, and then only on the local
        // player's turn, while it discards, or on a Troll Bridge
        public static void MouseClick(UnrealEstateGame game, Card card)
        {
            var main = (MainGame)game.GameScreen;
            if (!main.PauseInput && (main.GamesState == GameStates.Discarding || main.GamesState == GameStates.Discarding_OrcOutpost
                || card.Name == "TrollBridge" || (main.PlayerTurnQueue.Count != 0 && main.PlayerTurnQueue.Peek().ID == main.LocalPlayer.ID)))
                Click(game, card);
        }

        // One move of the local player when the game waits for it: a card from the proposal board, else a set
        // from the hand that the scrap pile scores, or a card to discard.
        public static void PlayLocalTurn(UnrealEstateGame game)
        {
            var main = (MainGame)game.GameScreen;
            // Nothing is done while input is paused or before the local player exists.
            if (main.PauseInput || main.LocalPlayer == null)
                return;
            var hand = main.LocalPlayer.handReference.getAllCardsAsList();
            if (main.GamesState == GameStates.Discarding || main.GamesState == GameStates.Discarding_OrcOutpost)
            {
                if (hand.Count > 0)
                    Click(game, hand[0]);
                return;
            }
            // The local player heads the queue but the state belongs to a special card, so the
            // choice that card waits for is answered instead.
            if (main.PlayerTurnQueue.Count > 0 && main.PlayerTurnQueue.Peek() == main.LocalPlayer && main.GamesState != GameStates.PlayerTurn)
            {
                PlaySpecialCard(game, main);
                return;
            }
            // A turn already in WaitForPlayerInput gets no further click from here.
            if (main.GamesState != GameStates.PlayerTurn || main.PlayerTurnQueue.Count == 0
                || main.PlayerTurnQueue.Peek() != main.LocalPlayer || main.GameStateProcessor.subState == SubStates.WaitForPlayerInput)
                return;
            var scrap = (ScrapPile)main.Table.GetPile("Scrap");
            var propBoard = main.Table.GetPile("PropBoard").getAllCardsAsList();
            // Preference order: a non-special board card, then any board card, then a non-special
            // hand card whose name the scrap pile holds. When none of these exists, card is null
            // and nothing is clicked.
            Card card = propBoard.FirstOrDefault(c => !c.MetaData.ContainsKey("Special")) ?? propBoard.FirstOrDefault()
                ?? hand.FirstOrDefault(c => scrap.Cards.ContainsKey(c.Name) && !c.MetaData.ContainsKey("Special"));
            if (card != null)
                Click(game, card);
        }

        // The choice a special card the local player played waits for
        private static void PlaySpecialCard(UnrealEstateGame game, MainGame main)
        {
            // The state is compared as text so that one prefix covers every GameStates member that
            // starts with it.
            var state = main.GamesState.ToString();
            var subState = main.GameStateProcessor.subState;
            var propBoard = main.Table.GetPile("PropBoard").getAllCardsAsList();
            var scrap = (ScrapPile)main.Table.GetPile("Scrap");
            IEnumerable<Card> candidates = Enumerable.Empty<Card>();
            if (state.StartsWith("ThievesGuild") && (subState == SubStates.SelectHand || subState == SubStates.SelectCardInHand))
                candidates = main.Players.Where(p => p != main.LocalPlayer).SelectMany(p => p.handReference.getAllCardsAsList());
            else if ((state.StartsWith("Airship") || state.StartsWith("GnomishSteamworks")) && subState == SubStates.WaitForScrapCardPlayed)
                candidates = scrap.getAllCardsAsList();
            else if (state == "OgreTent" && subState == SubStates.WaitForPlayerToPullFromProp)
                candidates = propBoard.Where(c => scrap.Cards.ContainsKey(c.Name));
            else if (state == "OrcOutpost" && subState == SubStates.WaitForPlayerToPullFromProp)
                candidates = propBoard;
            // When no candidate fits the state and substate, nothing is clicked and the caller
            // tries again on a later frame.
            var card = candidates.FirstOrDefault();
            if (card != null)
                Click(game, card);
        }
    }
}
