/*
 * Scores Texas Hold'em hands for a computer player and keeps the client-side data for players,
 * chat, the game room and a local image cache. AI turns card ints 0–51 into rank-and-suit
 * CompareCard objects, sorts them, and runs them through a ladder of checks from straight flush
 * down to pair. Each successful check writes the deciding rank into the static currentCardNumber,
 * which the scoring methods then read as a tiebreak, so the order of checks decides the final
 * score. calculateRelativePoint compares the static myPoint with sampled opponent hands.
 * GameRoomData keeps seats ordered by seat distance from the local player, tracks bets, pot and
 * community cards for one hand, and is reset by cleanTable between hands.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using ZBTexasPoker;

/// <summary>
/// Everything here is static: the check methods pass results through currentCardNumber as a side
/// channel, and calculateRelativePoint reads myPoint, so a score depends on which checks succeeded
/// last.
/// </summary>
public class AI : MonoBehaviour {

	/// <summary>
	/// Threshold that calculateRelativePoint compares each sampled opponent score against; it must
	/// already hold the caller's own score, on the same scale as calculatePoint, before that call.
	/// </summary>
	public static float myPoint = 0;//straightflush=1,
	public static float myPoint3Cards = 0;
	public static float lastRealPoint = 0;

	public enum CardSuit
	{//spade, heart, club, diamond
		Spade,
		Heart,
		Club,
		Diamond
	}

	/// <summary>
	/// Orders by rank only, so Array.Sort groups cards by number and leaves the order of equal
	/// ranks across suits unspecified; comparing against any other object type returns 1.
	/// </summary>
	public class CompareCard: IComparable
	{
		public CardSuit cardSuit;
		/// <summary>
		/// Ace is stored as 14 so it sorts above the king; the ace-low straight is handled
		/// separately in checkStraight.
		/// </summary>
		public int cardNumber;//2-14

		public int CompareTo(object obj)
		{
			if(obj is CompareCard)
			{
				return cardNumber.CompareTo(((CompareCard)obj).cardNumber);
			}
			return 1;
		}
	}

	/// <summary>
	/// Rank written by each successful check (a pair's rank, a flush's or straight's top card) and
	/// by the high-card fallback; failed checks generally leave it untouched, so it can carry a
	/// value over from an earlier call.
	/// </summary>
	public static int currentCardNumber = 0;

	/// <summary>
	/// Card ints are 0–51; card % 13 + 1 gives 1–13, and 1 becomes 14. For example 0, 13, 26 and 39
	/// all map to the ace (14), 1 maps to 2 and 12 maps to 13.
	/// </summary>
	private static int convertIntToCardNumber(int card)
	{
		int number = card % 13 + 1;
		number = number == 1 ? 14 : number;
		return number;
	}

	private static CompareCard convertIntToCompareCard(int card)
	{
		// Each block of 13 ints is one suit: 0–12 Spade, 13–25 Heart, 26–38 Club, 39–51 Diamond;
		// values outside 0–51 fall through to the Spade default.
		int cardSuitInteger = card / 13 + 1;

		CardSuit cardSuit = CardSuit.Spade;
		if(cardSuitInteger == 1)
		{
			cardSuit = CardSuit.Spade;
		}
		else if(cardSuitInteger == 2)
		{
			cardSuit = CardSuit.Heart;
		}
		else if(cardSuitInteger == 3)
		{
			cardSuit = CardSuit.Club;
		}
		else if(cardSuitInteger == 4)
		{
			cardSuit = CardSuit.Diamond;
		}

		int number = card % 13 + 1;
		number = number == 1 ? 14 : number;

		return new CompareCard(){cardSuit = cardSuit, cardNumber = number};
	}

	/// <summary>
	/// Converts and sorts ascending by rank; checks that scan neighbours, such as checkStraight
	/// with count 4, expect input in this order.
	/// </summary>
	public static CompareCard[] sortCards(int[] cards)
	{
		CompareCard[] resultCards = new CompareCard[cards.Length];
		for(int i = 0; i < cards.Length; i++)
		{
			resultCards[i] = convertIntToCompareCard(cards[i]);
		}

		Array.Sort(resultCards);
		return resultCards;
	}

	/// <summary>
	/// Scores exactly two hole cards on a 0.125–1.0 ladder; any other length returns 0. The first
	/// matching tier wins, so tier order matters: a pair of tens is caught by the pair branch
	/// before the suited A-K test. Each tier adds a small rank bonus, e.g. two kings give 0.875 +
	/// 0.0035714286 × 13 ≈ 0.921, and offsuit K-9 lands in the 0.375 tier as 0.375 + 0.0017857143 ×
	/// 22 ≈ 0.414.
	/// </summary>
	public static float calculatePointTwoCards(int[] cards)
	{
		if(cards.Length != 2)
		{
			return 0;
		}

		AI.CompareCard card1 = convertIntToCompareCard(cards[0]);
		AI.CompareCard card2 = convertIntToCompareCard(cards[1]);

		if(card1.cardNumber == 14 && card2.cardNumber == 14)
		{
			return 1.0f;
		}
		else if(card1.cardNumber == card2.cardNumber && card1.cardNumber >= 12)
		{
			return 0.875f + 0.0035714286f * card1.cardNumber;
		}
		else if(card1.cardNumber == card2.cardNumber && card1.cardNumber >= 10)
		{
			return 0.75f + 0.005f * card1.cardNumber;
		}
		else if(card1.cardSuit == card2.cardSuit && card1.cardNumber + card2.cardNumber == 27)
		{//AK(s)
			return 0.75f;
		}
		else if(card1.cardNumber == card2.cardNumber && card1.cardNumber >= 7)
		{
			return 0.625f + 0.005f * card1.cardNumber;
		}
		else if((card1.cardSuit != card2.cardSuit && card1.cardNumber + card2.cardNumber >= 26) ||
				(card1.cardSuit == card2.cardSuit && card1.cardNumber + card2.cardNumber >= 24))
		{//KQ, KJ, QJ
			return 0.625f + 0.0017857143f * (card1.cardNumber + card2.cardNumber);
		}
		else if((card1.cardNumber == 6 && card2.cardNumber == 6) || 
				( card1.cardSuit != card2.cardSuit && card1.cardNumber + card2.cardNumber >= 24) || ( card1.cardSuit == card2.cardSuit && card1.cardNumber + card2.cardNumber >= 23))
		{//66, QT, JT
			return 0.5f + 0.0017857143f * (card1.cardNumber + card2.cardNumber);
		}
		else if((card1.cardNumber == card2.cardNumber && card1.cardNumber <= 5 && card1.cardNumber >= 2) 
				|| ( card1.cardNumber + card2.cardNumber >= 19 && (card1.cardNumber >= 10 || card2.cardNumber >= 10))
				|| card1.cardNumber == 14 || card2.cardNumber == 14
				|| ( card1.cardNumber == 13 && card2.cardNumber >= 4) || (card2.cardNumber == 13 && card1.cardNumber >= 4))
		{//2, A-10, A-4
			return 0.375f + 0.0017857143f * (card1.cardNumber + card2.cardNumber);
		}
		else if(card1.cardNumber >= 10 || card2.cardNumber >= 10 || ( (card1.cardSuit == card2.cardSuit) && card1.cardNumber + card2.cardNumber >= 11))
		{
			return 0.25f + 0.0017857143f * (card1.cardNumber + card2.cardNumber);
		}
		else
		{
			return 0.125f + 0.0017857143f * (card1.cardNumber + card2.cardNumber);
		}
	}

	/// <summary>
	/// Alternative scorer that walks the same check ladder as judgeCardsType but with its own tier
	/// values and draw tiers split by 5 or 6 cards. The last step adds a rank bonus where
	/// 0.0017857143 × 14 = 0.025, so an ace as the deciding rank nets exactly the tier value and
	/// lower ranks pull it slightly below, e.g. king-high gives 0.15 − 0.025 + 0.0232 ≈ 0.148.
	/// </summary>
	public static float calculatePointWithoutCompare(int[] cards){

		CompareCard[] sortedCards = sortCards(cards);
		float point = 0;

		if(checkStraightFlush(sortedCards))
		{//1
			point = 0.9750f;
		}
		else if(checkFourOfAKind(sortedCards))
		{//2
			point = 0.9375f;
		}
		else if(checkFullHouse(sortedCards))
		{//3
			point = 0.8125f;
		}
		else if(checkFlush(sortedCards))
		{//4
			point = 0.7500f;
		}
		else if(checkStraight(sortedCards))
		{//5
			point = 0.7250f;
		}
		else if(checkThreeOfAKind(sortedCards))
		{//6
			point = 0.6875f;
		}
		//flush draw on the Turn or River - draw to a flush (only if you have two hole cards of the same suit) - you will have 9 outs on the Turn and 19.6% to hit your Flush on the River
		//straight draw on the Turn or River - draw to a straight (either Open-ended or Inside) - open-ended straight draw can be filled two ways, two cards give you 8 outs and you have 31.5% chance of hitting your Straight
		else if(cards.Length == 5 && (checkFlush(sortedCards, 4) || checkStraight(sortedCards, 4)))
		{//7
			// Reached only at exactly 5 cards; the same 4-card flush or 4-in-a-row at 6 cards
			// falls below two pair into the next 0.4375 tier.
			point = 0.59375f;
		}
		else if(checkTwoPair(sortedCards))
		{//8
			point = 0.5625f;
		}
		else if(cards.Length == 6 && (checkFlush(sortedCards, 4) || checkStraight(sortedCards, 4)))
		{//9
			point = 0.4375f;
		}
		//Inside straight draw - pair on the flop and you flop a 4th card to a straight (not three different suits)
		else if(cards.Length == 5 && checkMiddleHaldStraight(sortedCards))
		{//10
			point = 0.4375f;
		}
		else if(checkPair(sortedCards))
		{//11
			point = 0.375f;
		}
		else if(cards.Length == 6 && checkMiddleHaldStraight(sortedCards))
		{//12
			point = 0.25f;
		}
		else
		{//13
			// No check succeeded, so the highest rank, the last entry of the sorted array, becomes
			// the bonus.
			currentCardNumber = sortedCards[sortedCards.Length-1].cardNumber;
			point = 0.15f;
		}

		point = point - 0.025f + 0.0017857143f * currentCardNumber;
		return point;
	}

	/*Straight Flush (same suit in sequence) - you wil have 5 outs
				Four of Kind (four like cards) - you will have 2 outs
				Full house (threee like cards white another two like cards)
				
				Flush (five cards of the same suit Five cards of the same suit not in sequence)
				Straight (Five cards not of the same suit in sequence)
				
				Three of a Kind (three of a kind on a 5 cards)
				Flush draw on the Flop - draw to a flush (only if you have two hole cards of the same suit)
                    --you will have 9 outs on the Turn and 19.6% to hit your Flush on the River
				Straight draw on the Flop - draw to a straight (either Open-ended or Inside)
                    --open-ended straight draw can be filled two ways,
				- two cards give you 8 outs and you have 31.5% chance of hitting your Straight

				Two pair - TT53Q (two pairs among five cards, TT53Q should be TQ53T)
				Inside Straight Flush draw on the Flop - draw to a straight flush (four cards to a flush and you need 1 card to fill your straight flush)
				
				Pair (two cards of a kind) - TT987
				Inside Straight Flush draw on the Turn - draw to a straight flush (four cards to a flush and you need 1 card to fill your straight flush) 
				 
				High ("O" Hand which is your five highest cards) - AQJ95*/
	public static float judgeCardsType(int[] cards)
	{
		// Returns only a tier value, from 1 for a straight flush down to 0.15 for high card; the
		// rank tiebreak is left in currentCardNumber for calculatePoint. Checks run strongest
		// first, so a hand matching several patterns gets the highest tier.
		CompareCard[] sortedCards = sortCards(cards);

		bool isStraightFlush = checkStraightFlush(sortedCards);
		if(isStraightFlush)
		{//1
			return 1f;
		}

		bool isFourOfAKind = checkFourOfAKind(sortedCards);
		if(isFourOfAKind)
		{//2
			return 0.9f;
		}

		bool isFullHouse = checkFullHouse(sortedCards);
		if(isFullHouse)
		{//3
			return 0.8f;
		}

		bool isFlush = checkFlush(sortedCards);
		if(isFlush)
		{//4
			return 0.75f;
		}

		bool isStraight = checkStraight(sortedCards);
		if(isStraight)
		{//5
			return 0.65f;
		}

		bool isThreeOfAKind = checkThreeOfAKind(sortedCards);
		if(isThreeOfAKind)
		{//6
			return 0.55f;
		}

		//flush draw on the Turn or River - draw to a flush (only if you have two hole cards of the same suit) - you will have 9 outs on the Turn and 19.6% to hit your Flush on the River
		//straight draw on the Turn or River - draw to a straight (either Open-ended or Inside) - open-ended straight draw can be filled two ways, two cards give you 8 outs and you have 31.5% chance of hitting your Straight

		bool isTwoPair = checkTwoPair(sortedCards);
		if(isTwoPair)
		{//8
			return 0.45f;
		}

		// A four-card suit counts as a draw only at 5 or 6 cards; with 7 cards neither inner
		// branch returns and control falls through to the straight-draw and pair checks.
		bool isFlushDraw = checkFlush(sortedCards, 4);
		if(isFlushDraw)
		{
			if(cards.Length == 5)
			{
				return 0.45f;
			}
			else if(cards.Length == 6)
			{
				return 0.35f;
			}
		}

		// With count 4, checkStraight relies on sortedCards being rank-ordered and does not treat
		// the ace as low.
		bool isStraightDraw = checkStraight(sortedCards, 4);
		if(isStraightDraw)
		{
			if(cards.Length == 5)
			{
				return 0.45f;
			}
			else if(cards.Length == 6)
			{
				return 0.35f;
			}
		}

		bool isPair = checkPair(sortedCards);
		if(isPair)
		{//11
			return 0.35f;
		}

		currentCardNumber = sortedCards[sortedCards.Length-1].cardNumber;
		return 0.15f;
	}

	/// <summary>
	/// Entry point: two cards use the preflop table, any other count below five returns 0, and five
	/// or more use judgeCardsType plus a tiebreak of up to 0.1. Example: a pair of sevens gives
	/// 0.35 − 0.1 + 0.1 × 7 / 14 = 0.30, while a tier whose deciding rank is an ace keeps its full
	/// value.
	/// </summary>
	public static float calculatePoint(int[] cards)
	{
		if(cards.Length == 2)
		{
			return calculatePointTwoCards(cards);
		}
		else if(cards.Length < 5)
		{
			return 0;
		}

		float point = judgeCardsType(cards);
		
		point = point - 0.1f + 0.1f * currentCardNumber / 14;
		return point;
	}

	/// <summary>
	/// Estimates how the caller's hand ranks by completing the given cards with 169 two-card pairs,
	/// one spade int 0–12 and one heart int 13–25, and counting pairs whose calculatePoint score
	/// exceeds myPoint. The pairs are not filtered against cards already in the hand. The share
	/// that doesn't beat myPoint is squared, e.g. 13 beating pairs give (156/169)² ≈ 0.85; a null
	/// input returns 1.
	/// </summary>
	public static float calculateRelativePoint(int[] cards)
	{
		if(cards == null)
		{
			return 1;
		}

		// Two extra slots hold each sampled pair; calculatePoint scores only lengths 2 or at least
		// 5, so an empty input compares preflop tables, and one or two input cards make every
		// sample score 0.
		int[] newCards = new int[cards.Length + 2];  
		for(int i = 0; i < cards.Length; i++)
		{
			newCards[i] = cards[i];
		}

		float point = 0;
		int totalCount = 0;
		int winCount = 0;
		for(int i = 0; i < 13; i++)
		{
			for(int j = 13; j < 26; j++)
			{
				newCards[newCards.Length - 2] = i;
				newCards[newCards.Length - 1] = j;
				point = calculatePoint(newCards);

				if(point > myPoint)
				{
					winCount++;
				}
				totalCount++;
			}
		}

		// Each calculatePoint call above also overwrote currentCardNumber, so afterwards it holds
		// the last sample's rank.
		point = (float)(totalCount - winCount)/(float)(totalCount);
		point = Mathf.Pow(point, 2);

		return point;
	}

	/// <summary>
	/// Linear search on raw card ints; an empty array gives false.
	/// </summary>
	public static bool containsCard(int[] cards, int card)
	{
		bool result = false;

		for(int i = 0; i < cards.Length; i++)
		{
			if(cards[i] == card)
			{
				result = true;
				break;
			}
		}

		return result;
	}

	/// <summary>
	/// Rank-only search that ignores suit; checkMiddleHaldStraight uses it to skip ranks already
	/// held.
	/// </summary>
	public static bool containsCardNumber(List<CompareCard> cards, int cardNumber)
	{
		bool result = false;

		foreach(CompareCard card in cards)
		{
			if(card.cardNumber == cardNumber)
			{
				result = true;
				break;
			}
		}

		return result;
	}

	/// <summary>
	/// Returns null when originalCards is not longer than minusCards, so callers must check for
	/// null. Array.IndexOf uses Equals, which CompareCard doesn't override, so only the very same
	/// objects are removed, not other cards of equal rank and suit.
	/// </summary>
	public static CompareCard[] minusCards(CompareCard[] originalCards, CompareCard[] minusCards)
	{
		if(originalCards.Length <= minusCards.Length)
		{
			return null;
		}

		List<CompareCard> restCards = new List<CompareCard>();
		for(int i = 0; i < originalCards.Length; i++)
		{
			int findIndex = Array.IndexOf(minusCards, originalCards[i]);
			if(findIndex == -1)
			{
				restCards.Add(originalCards[i]);
			}
		}

		return restCards.ToArray();
	}

	//score = 8, small
	public static bool checkStraightFlush(CompareCard[] cards)
	{
		// With exactly five cards both tests run on the whole hand; with more, every 5-card
		// combination is tried, because one combination must be both suited and consecutive, and a
		// 7-card hand can hold a flush and a straight in different cards.
		if(cards.Length == 5)
		{
			bool isFlush = checkFlush(cards, 5);
			bool isStraight = checkStraight(cards, 5);

			return isFlush && isStraight;
		}
		else if(cards.Length < 5)
		{
			return false;
		}

		List<CompareCard[]> combinations = Algorithms.PermutationAndCombination<CompareCard>.GetCombination(cards,5);
		
		for(int i = 0; i < combinations.Count; i++)
		{
			if(checkFlush(combinations[i], 5) && checkStraight(combinations[i], 5))
			{
				return true;
			}
		}
		return false;
	}

	//score = 7, almost smallest chance
	public static bool checkFourOfAKind(CompareCard[] cards)
	{
		return checkAKindOfNumber(cards, 4);
	}

	//score = 6, smaller
	public static bool checkFullHouse(CompareCard[] cards)
	{
		// Looks for any three of a rank, then any pair among the remaining cards; needs at least
		// five cards.
		if(cards == null || cards.Length < 5)
		{
			return false;
		}

		List<CompareCard[]> combinations = Algorithms.PermutationAndCombination<CompareCard>.GetCombination(cards,3);

		for(int i = 0; i < combinations.Count; i++)
		{
			bool isThree = checkAKindOfNumber(combinations[i], 3);
			if(!isThree)
			{
				continue;
			}
			
			// This already holds the triple's rank, set by the checkAKindOfNumber call above;
			// restoring it after the pair search overwrote currentCardNumber makes 7,7,7,K,K
			// tiebreak on 7.
			int tempCardNumber = currentCardNumber;
			List<CompareCard[]> combinationsRest = Algorithms.PermutationAndCombination<CompareCard>.GetCombination(minusCards(cards, combinations[i]), 2);

			for(int j = 0; j < combinationsRest.Count; j++)
			{
				bool isPair = checkAKindOfNumber(combinationsRest[j], 2);
				if(isPair)
				{
					currentCardNumber = tempCardNumber;
					return true;
				}
			}
		}

		return false;
	}

	//score = 5, smaller
	public static bool checkFlush(CompareCard[] cards, int count = 5)
	{
		// Needs count cards of one suit within some count-sized combination: a flush at count 5, a
		// flush draw at count 4. On success the tiebreak is the highest rank in that suited group.
		if(cards == null || cards.Length < 2)
		{
			return false;
		}

		if(cards.Length < count)
		{
			return false;
		}

		List<CompareCard[]> combinations = Algorithms.PermutationAndCombination<CompareCard>.GetCombination(cards,count);
		if(combinations == null)
		{
			return false;
		}

		for(int i = 0; i < combinations.Count; i++)
		{
			if(combinations[i] == null || combinations[i].Length < 2)
			{
				continue;
			}

			CardSuit suit = combinations[i][0].cardSuit;

			bool isValid = true;
			for(int j = 0; j < combinations[i].Length; j++)
			{
				if(combinations[i][j].cardSuit != suit)
				{
					isValid = false;
					break;
				}
			}

			if(isValid)
			{
				// Sorting makes the last entry the group's highest rank.
				Array.Sort(combinations[i]);
				currentCardNumber = combinations[i][combinations[i].Length-1].cardNumber;
				return true;
			}
		}

		return false;
	}

	//score = 5, very smallest chance
	public static bool checkMiddleHaldStraight(CompareCard[] cards)
	{
		// Tries each rank the hand lacks, added as a spade int 0–12, and reports whether that one
		// card completes a 5-card straight, meaning the hand is one rank short of a straight.
		// Adding leaves the list unsorted, which checkStraight tolerates because it sorts each
		// combination. Each added card is removed before the next rank is tried.
		if(cards == null || cards.Length < 5)
		{
			return false;
		}

		List<CompareCard> targetcards = new List<CompareCard>(cards);

		for(int i = 0; i < 13; i++)
		{
			// For i = 0..12, convertIntToCardNumber yields ranks 14, 2, 3 … 13 once each.
			if(containsCardNumber(targetcards, convertIntToCardNumber(i)))
			{
				continue;
			}

			CompareCard card = convertIntToCompareCard(i);
			targetcards.Add(card);

			if(checkStraight(targetcards.ToArray(), 5))
			{
				return true;
			}

			targetcards.Remove(card);
		}
		return false;
	}
	
	//score = 5, small
	public static bool checkStraight(CompareCard[] cards, int count = 5)
	{
		// Two modes: count 4 scans the already-sorted input for four consecutive ranks; any other
		// count tests every count-sized combination, sorted, for consecutive ranks and also
		// accepts the ace-low wheel.
		if(cards == null || cards.Length < 2)
		{
			return false;
		}

		if(cards.Length < count)
		{
			return false;
		}
		if(count == 4)
		{
			// From each start i, counts following cards whose rank rises by exactly their index
			// distance and stops at the first miss, so 5,6,7,8 reaches three hits with 8 as
			// tiebreak, while a repeated rank as in 5,6,6,7,8 breaks every run and returns false.
			for(int i = 0; i < cards.Length-3; i++)
			{
				int hitCount = 0;
				for(int j = i+1; j < cards.Length; j++)
				{
					if(cards[j].cardNumber - cards[i].cardNumber == j - i)
					{
						hitCount++;
					}
					else
					{
						break;
					}

					if(hitCount >= 3)
					{
                       currentCardNumber = cards[j].cardNumber;
						return true;
					}
				}
			}
			return false;
		}

		List<CompareCard[]> combinations = Algorithms.PermutationAndCombination<CompareCard>.GetCombination(cards,count);

		if(combinations == null)
		{
			return false;
		}

		for(int i = 0; i < combinations.Count; i++)
		{
			if(combinations[i] == null || combinations[i].Length < 2)
			{
				continue;
			}

			Array.Sort(combinations[i]);

			int firstNumber = combinations[i][0].cardNumber;
			bool isValid = true;
			for(int j = 0; j < combinations[i].Length; j++)
			{
				if(combinations[i][j].cardNumber != firstNumber + j)
				{
					isValid = false;
					break;
				}
			}


			if(isValid)
			{
				currentCardNumber = combinations[i][combinations[i].Length-1].cardNumber;
				return true;
			}

			// Sorted, A,2,3,4,5 appears as 2,3,4,5,14; with the ace last the other cards must run
			// upward from 2, and the tiebreak is then 5, the second-to-last card, not the ace.
			if(combinations[i][combinations[i].Length-1].cardNumber == 14)
			{
				bool isValidBigA = true;
				for(int j = 0; j < combinations[i].Length - 1; j++)
				{
					if(combinations[i][j].cardNumber != 2 + j)
					{
						isValidBigA = false;
						break;
					}
				}

				if(isValidBigA)
				{
					currentCardNumber = combinations[i][combinations[i].Length-2].cardNumber;
					return true;
				}
			}
		}

		return false;
	}

	//score = 4, small
	public static bool checkThreeOfAKind(CompareCard[] cards)
	{
		return checkAKindOfNumber(cards, 3);
	}

	//score = 3, almost largest chance
	public static bool checkTwoPair(CompareCard[] cards)
	{
		// Finds any pair, then any second pair among the cards left after removing it, and sets
		// the tiebreak to the higher of the two ranks; needs at least four cards.
		if(cards == null || cards.Length < 4)
		{
			return false;
		}

		List<CompareCard[]> combinations = Algorithms.PermutationAndCombination<CompareCard>.GetCombination(cards,2);

		if(combinations == null)
		{
			return false;
		}

		for(int i = 0; i < combinations.Count; i++)
		{
			if(combinations[i] == null)
			{
				continue;
			}

			bool isValid = checkAKindOfNumber(combinations[i], 2);
			if(!isValid)
			{
				continue;
			}

			// Holds the first pair's rank, set by checkAKindOfNumber just above, before the second
			// search overwrites currentCardNumber.
			int tempCardNumber = currentCardNumber;
			CompareCard[] restCards = minusCards(cards, combinations[i]);
			if(restCards == null || restCards.Length < 2)
			{
				return false;
			}
			List<CompareCard[]> combinationsNext = Algorithms.PermutationAndCombination<CompareCard>.GetCombination(restCards,2);

			if(combinationsNext == null)
			{
				return false;
			}

			for(int j = 0; j < combinationsNext.Count; j++)
			{
				if(combinationsNext[j] == null)
				{
					continue;
				}

				bool isValidNext = checkAKindOfNumber(combinationsNext[j], 2);
				if(isValidNext)
				{
					// E.g. pairs of 4s and Js give a tiebreak of 11, whichever pair was found
					// first.
					currentCardNumber = currentCardNumber > tempCardNumber ? currentCardNumber : tempCardNumber;
					return true;
				}
			}
		}
		return false;
	}

	//score = 2, smallest chance
	public static bool checkPair(CompareCard[] cards)
	{
		return checkAKindOfNumber(cards, 2);
	}

	//score = 1, largest chance
	public static bool checkAKindOfNumber(CompareCard[]cards, int number)
	{//number could only be 2, 3, 4

		// Tests every number-sized combination for all-equal rank; the first match sets
		// currentCardNumber to its rank. Which match comes first follows the combination order
		// from GetCombination, so with two pairs present the tiebreak need not be the higher one.
		if(cards == null || cards.Length < number)
		{
			return false;
		}

		List<CompareCard[]> combinations = Algorithms.PermutationAndCombination<CompareCard>.GetCombination(cards,number);
		if(combinations == null)
		{
			return false;
		}

		for(int i = 0; i < combinations.Count; i++)
		{
			if(combinations[i] == null)
			{
				continue;
			}

			if(combinations[i].Length != number)
			{
				continue;
			}
		
			bool isValid = true;
			for(int j = 0; j < combinations[i].Length; j++)
			{
				if(combinations[i][j].cardNumber != combinations[i][0].cardNumber)
				{
					isValid = false;
					break;
				}
			}

			if(isValid)
			{
				currentCardNumber = combinations[i][0].cardNumber;
				return isValid;
			}
		}
	
		return false;
	}
}
public class AvatarUtil : MonoBehaviour {
}
namespace ZBTexasPoker{
public class BasicPlayerInfo
	{
		public string id { get; set;  }

		public string name { get; set; }

		public string image { get; set; }

		public long money { get; set; }

		public float level { get; set; }

		public long lastOnline { get; set; }

		public bool robot { get; set; }

		public int weekWin { get; set; }

		public long weekChips { get; set; }
	}

	public class ChatData
	{
		public ChatData(string target, string targetname, string fromname, string fromid, string said)
		{
			to = target;
			this.playername = fromname;
			this.playerid = fromid;
			this.said = said;
		}

		public string to { get; set; }

		public string playerid { get; set; }

		public string playername { get; set; }

		public string said { get; set; }

		/// <summary>
		/// Builds Unity rich text: the sender name in bold colour tags, plus a colour on the text
		/// itself when the sender is the local player. Ownership is decided by display name rather
		/// than playerid.
		/// </summary>
		public string toString()
		{
			if(playername == ZBTexasPokeGame.getInstance().player.getName())
			{//my message
				return "[<color=#ffff00ff><b>" + playername + "</b></color>]: <color=#00ff00ff>" + said + "</color>";
			}
			else
			{
				return "[<color=#ffff00ff><b>" + playername + "</b></color>]: " + said;
			}
		}
	}
	public class DetailPlayerInfo
	{
		public DetailPlayerInfo()
		{
			// Five -1 entries mean no best hand recorded.
			bestHandCard = new int[]{-1, -1, -1, -1, -1};
		}

        /// <summary>
        /// winRatio is wins over hands played, e.g. 30 wins in 120 hands gives 0.25; zero hands
        /// played gives 0 rather than dividing by zero.
        /// </summary>
        public DetailPlayerInfo(int handPlayed, int win, int sngWin, long bestpot, string besthandname, string besthandcard, string achievement)
		{
            this.handPlayed = handPlayed;
			this.sngWin = sngWin;
			this.win = win;

			if (handPlayed > 0)
			{
                winRatio = ((float)win) / ((float)handPlayed);
			}
			else
			{
				winRatio = 0;
			}

			bestPotWin = bestpot;
			bestHandName = besthandname;
			bestHandCard = new int[]{-1, -1, -1, -1, -1};

			this.achievement = achievement;

			//calculate bestHandCard
			if(besthandcard.Length == 10){
				// Only a 10-character string is decoded, as five 2-character card codes for
				// covertCardStrToInt; any other length leaves all five entries at -1, and a null
				// string throws at the length check.
				bestHandCard[0] = ZBTexasPokeGame.covertCardStrToInt(besthandcard.Substring(0, 2));
				bestHandCard[1] = ZBTexasPokeGame.covertCardStrToInt(besthandcard.Substring(2, 2));
				bestHandCard[2] = ZBTexasPokeGame.covertCardStrToInt(besthandcard.Substring(4, 2));
				bestHandCard[3] = ZBTexasPokeGame.covertCardStrToInt(besthandcard.Substring(6, 2));
				bestHandCard[4] = ZBTexasPokeGame.covertCardStrToInt(besthandcard.Substring(8, 2));
			}
		}

		public int handPlayed { get; set; }

		public int sngWin { get; set; }

		public float winRatio { get; set; }

		public long bestPotWin { get; set; }

		public string bestHandName { get; set; }

		public int[] bestHandCard { get; set; }

		public int win 
		{ 
			get;
			set;
		}

		public string achievement
		{
			get;
			set;
		}
	}
	/// <summary>
	/// Client-side state for one table: seats ordered around the local player, blinds derived from
	/// the room type, the current betting round and community cards. Changes other code must notice
	/// (cards dealt, winners set, table cleaned) pass the current tick count to setSync.
	/// </summary>
	public class GameRoomData : ValidableObjcet
	{

		/// <summary>
		/// Small blinds indexed by room type; getMinBuyIn, getMaxBuyIn and getBigBlind scale the
		/// entry by 20, 400 and 2, so room type 0 (100) gives buy-ins 2,000–40,000 and blinds
		/// 100/200. The values aren't in ascending order, so a room type is an index, not a stake
		/// rank.
		/// </summary>
		private static long[] BETS = new long[] { 100, 200, 500, 1000, 2000, 5000, 10000, 20000, 40000,
			100000, 200000, 400000, 500000, 1000000, 2000000, 5000000, 10000000, 20000000, 50000000, 250000000, 10, 20, 40, 50 };

		/// <summary>
		/// Id lookup for every seated player, kept in step with otherplayers by insertPlayer and
		/// removePlayer; call and makePlayerFold index it directly and throw KeyNotFoundException
		/// for an unknown id.
		/// </summary>
		private Dictionary<string, PlayerData> allplayerMap;

		/// <summary>
		/// Also holds the local player; ordered by seat distance from userPos, so the user normally
		/// sits at index 0.
		/// </summary>
		public List<PlayerData> otherplayers { get; set; }

		public PlayerData dealer;
		public PlayerData localplayer;

		public long smallBet { get; set; }

		public long currentMinBet { get; set; }

		public long currentPot { get; set; }

		public long minBuyIn { get; set; }

		private bool startGame;

		private int dealCardRound;

		private bool gameover;

		/// <summary>
		/// Size of the largest raise this round; the minimum raise target is currentMinBet +
		/// raiseGap.
		/// </summary>
		private long raiseGap;

		private int maxplayers;

		public int mode { get; set; } // 1=normal;2=marriage

		private int roomtype;

		private int[] cards;
		private int cardsCount;

		public static long getMinBuyIn(int roomtype)
		{
			return BETS[roomtype] * 20;
		}

		public static long getMaxBuyIn(int roomtype)
		{
			return BETS[roomtype] * 400;

		}

		public static long getSmallBlind(int roomtype)
		{
			return BETS[roomtype];
		}

		public static long getBigBlind(int roomtype)
		{
			return BETS[roomtype] * 2;
		}

		public int getMaxPlayers()
		{
			return maxplayers;
		}

		/// <summary>
		/// setRoomType leaves roomtype at 0 when smallblind matches no BETS entry, and any mode
		/// string other than "normal" becomes 2.
		/// </summary>
		public GameRoomData(long smallblind, string mode, int maxplayers)
		{
			otherplayers = new List<PlayerData>();
			allplayerMap = new Dictionary<string, PlayerData>();
			userPos = 0;
			resetNoActionCount();
			setRoomType(smallblind);
			this.mode = mode == "normal" ? 1 : 2;
			this.maxplayers = maxplayers;
			updateMinBet();
			resetGame();
		}

		private void setRoomType(long minbet)
		{
			for (int i = 0; i < BETS.Length; i++)
			{
				if (BETS[i] == minbet)
				{
					roomtype = i;
					updateMinBet();
					break;
				}
			}
		}

		public void changeRoomType(long minbet)
		{
			setRoomType(minbet);
		}

		public void updateMinBet()
		{
			smallBet = BETS[roomtype];
			minBuyIn = getMinBuyIn(roomtype);
		}

		public void resetGame()
		{
			// Per-hand reset: community cards back to -1 and pot, bets, dealer and flags cleared,
			// while players, room type and userPos are kept.
			cards = new int[]{-1, -1, -1, -1, -1};
			cardsCount = 0;

			playerWinning = null;
			currentMinBet = 0;
			currentPot = 0;
			dealer = null;
			startGame = false;
			dealCardRound = 0;
			gameover = false;
			foldend = false;
		}

		public bool containsPlayer(string id)
		{
			return allplayerMap.ContainsKey(id);
		}

		public PlayerData getPlayer(string id)
		{
            return allplayerMap.ContainsKey(id) ? allplayerMap[id] : null;
		}

		/// <summary>
		/// Rotates otherplayers so the user comes first after userPos changes, moving the leading
		/// run of players, up to the user's seat or the first seat past a wrap below userPos, to
		/// the end. Example with userPos 1: seats [3,4,5,0,1,2] become [1,2,3,4,5,0].
		/// </summary>
		private void adjustPlayerList()
		{
			List<PlayerData> tadjust = new List<PlayerData>();
			bool rightpart = false;

			for (int i = 0; i < otherplayers.Count; i++)
			{
				if (!rightpart)
				{
					if(otherplayers[i].activeInfo.position < userPos)
					{
						rightpart = true;
					}
				}

				if (otherplayers[i].activeInfo.position == userPos || (rightpart && otherplayers[i].activeInfo.position > userPos))
				{//already adjust it
					break;
				}
				else
				{
					tadjust.Add(otherplayers[i]);
				}
			}

			otherplayers.RemoveRange(0, tadjust.Count);
			otherplayers.AddRange(tadjust);
		}

		/// <summary>
		/// Skips ids already in allplayerMap; otherwise inserts each player before the first
		/// existing one farther from userPos. Distance is (position − userPos + maxplayers) %
		/// maxplayers, so with 9 seats and userPos 6, seat 2 is 5 away and seat 7 is 1 away. When
		/// the local player arrives at a different seat, userPos moves and adjustPlayerList
		/// reorders the list.
		/// </summary>
		public void insertPlayer(List<PlayerData> newplayers)
		{
			for (int i = 0; i < newplayers.Count; i++)
			{
				if (allplayerMap.ContainsKey(newplayers[i].getId()))
				{
					//this player already exist, then leave this question for other people, this data is obsolete
					Debug.LogError("dumplate players");

					continue;
				}

				int newplayerposdis = (newplayers[i].activeInfo.position - this.userPos + this.maxplayers) % this.maxplayers;

				int j = 0;
				for (; j < otherplayers.Count; j++)
				{

					if (otherplayers[j] == newplayers[i])
					{//update it
						break;
					}

					int playerorderdis = (otherplayers[j].activeInfo.position - this.userPos + this.maxplayers) % this.maxplayers;

					if (newplayerposdis < playerorderdis)
					{
						//before this player
						otherplayers.Insert(j, newplayers[i]);
						//this players exist, then jump out
						allplayerMap[newplayers[i].getId()] = newplayers[i];

						break;
					}
				}

				if (j >= otherplayers.Count)
				{
					otherplayers.Add(newplayers[i]);
					allplayerMap[newplayers[i].getId()] = newplayers[i];
				}

				if (newplayers[i].isUser())
				{
					localplayer = newplayers[i];

					if (newplayers[i].activeInfo.position != userPos)
					{
						userPos = newplayers[i].activeInfo.position;
						adjustPlayerList();
					}
				}
			}

		}

		private void addPlayer(PlayerData player)
		{
			otherplayers.Add(player);
			allplayerMap.Add(player.getId(), player);
		}

		public void removePlayer(PlayerData player)
		{
			// Unknown players are ignored, so removing twice has no effect.
			if (!containsPlayer(player.getId()))
			{
				return;
			}

			otherplayers.Remove(player);
			allplayerMap.Remove(player.getId());
		}

		public int getUserPos()
		{
			return userPos;
		}

		private int userPos;

		/// <summary>
		/// What the local player still owes to match the round's top bet; localplayer must have
		/// been set by insertPlayer.
		/// </summary>
		public long getCurrCallNeed()
		{
			return currentMinBet - localplayer.getRoundBet();
		}

		public long getMinRaise()
		{
			return currentMinBet + raiseGap;
		}

		/// <summary>
		/// currentPot plus every seated player's bet this round, the user's included, since the
		/// user is in otherplayers.
		/// </summary>
		private long getCurrPotWithRoundBet()
		{
			long roundbetpot = currentPot;

			for (int i = 0; i < otherplayers.Count; i++)
			{
				roundbetpot += otherplayers[i].getRoundBet();
			}

			return roundbetpot;
		}

		/// <summary>
		/// Pot-sized raise: the pot after the user calls, plus currentMinBet. Example: currentPot
		/// 1000, round bets 600, currentMinBet 400, user's round bet 200 give 1600 + 200 + 400 =
		/// 2200; calculateCurrHalfPot halves the called pot before adding currentMinBet, 1800 / 2 +
		/// 400 = 1300, with long division rounding down.
		/// </summary>
		public long calculateCurrPot()
		{
			long pot = getCurrPotWithRoundBet();
			pot += getCurrCallNeed();
			pot += currentMinBet;
			return pot;
		}

		public long calculateCurrHalfPot()
		{
			long pot = getCurrPotWithRoundBet();
			pot += getCurrCallNeed();
			pot = (pot / 2) + currentMinBet;
			return pot;
		}


		/// <summary>
		/// Start of a betting round: no bet yet, the raise gap back to one big blind (two small
		/// blinds), and lastActionUser -1 for nobody acted.
		/// </summary>
		public void resetRoundCount()
		{
			currentMinBet = 0;
			raiseGap = smallBet * 2;
			lastActionUser = -1;
		}

		public void resetPlayerRoundCount(bool keepfold)
		{
			for (int i = 0; i < otherplayers.Count; i++)
			{
				otherplayers[i].resetRoundCount(keepfold);
			}
		}

		public void setDealer(string id)
		{
			for (int i = 0; i < otherplayers.Count; i++)
			{
				if (otherplayers[i].isPlayer(id))
				{
					otherplayers[i].setDealer(true);
					dealer = otherplayers[i];
				}
				else
				{
					otherplayers[i].setDealer(false);
				}
			}
		}

		public void setDealer(PlayerData dealer)
		{
			setDealer(dealer.getId());
		}

		public PlayerData getDealer()
		{
			return dealer;
		}

		public int getRoomType()
		{
			return roomtype;
		}

		public bool isGameStarted()
		{
			return startGame;
		}

		public void startTheGame()
		{
			this.startGame = true;
		}

		public int getDealCardRound()
		{
			return dealCardRound;
		}

		public void call(string playerid, long bet, int type)
		{//we need two type... call and raise
			// The player's round bet is updated first; raiseGap must be computed before
			// currentMinBet changes because it measures the raise over the old top bet. Example:
			// top bet 200, gap 200, a raise to 700 makes the gap 500 and top bet 700, so the next
			// minimum raise is 1200; a bet below the top leaves both unchanged.
			PlayerData playerdata = allplayerMap[playerid];
			playerdata.call(bet, type);

			//setup rest of stuffs
			raiseGap = System.Math.Max(playerdata.getRoundBet() - currentMinBet, raiseGap);
			currentMinBet = System.Math.Max(playerdata.getRoundBet(), currentMinBet);

			Debug.Log("Current Min Bet: " + currentMinBet + ", Current Gap: " + raiseGap);
		}
		
		/// <summary>
		/// Returns 0 for the local player, otherwise one plus the players still in the hand between
		/// index 1 and the target, or -1 if the target isn't found from index 1 on; index 0 is
		/// skipped, matching the user's place at the front.
		/// </summary>
		public int getOrderForPlayer(PlayerData player){

			//if the game is already started, otherwise, their is no point for this playerorder at all
			if(player.isUser())
			{
				return 0;
			}

			int order = 1;
			
			for (int i = 1; i < otherplayers.Count; i++)
			{
				if(player == otherplayers[i])
				{
					return order;
				}
				else
				{
					if(otherplayers[i].isPlayingGame())
					{
						order += 1;
					}
				}
			}

			return -1;
		}

		/// <summary>
		/// Counts players in the hand other than the user, from index 1 on.
		/// </summary>
		public int getDealCardDelay()
		{
			int count = 0;
			for (int i = 1; i < otherplayers.Count; i++)
			{
				//user always in last
				if (otherplayers[i].isUser())
				{
					continue;
				}

				if (otherplayers[i].isPlayingGame())
				{
					count += 1;
				}
			}

			return count;
		}

		public void makePlayerFold(string id)
		{
			
			PlayerData player = allplayerMap[id];
			player.fold();
		}

		/// <summary>
		/// Appends community cards up to five in total and drops any extra; dealCardRound becomes
		/// 1, 2 or 3 at 3, 4 or 5 cards (flop, turn, river), while counts of 1 or 2 leave it
		/// unchanged.
		/// </summary>
		public void addCommonCard(int[] newcard)
		{
			if (cardsCount >= 5)
			{
				return;
			}

			for(int i = 0; i < newcard.Length; i++)
			{
				cards[cardsCount] = newcard[i];
				cardsCount++;

				if (cardsCount >= 5)
				{
					break;
				}
			}

			if (cardsCount == 3)
			{
				dealCardRound = 1;
			}
			else if(cardsCount == 4)
			{
				dealCardRound = 2;
			}
			else if(cardsCount == 5)
			{
				dealCardRound = 3;
			}

			setSync(DateTime.Now.Ticks);
		}

		public int getCommonCardCount()
		{
			return cardsCount;
		}

		/// <summary>
		/// Indices greater than cardsCount return -1; slots not yet dealt still hold the -1 set by
		/// resetGame.
		/// </summary>
		public int getCommonCard(int idx)
		{
			if (idx > cardsCount)
			{
				return -1;
			}
			else
			{
				return cards[idx];
			}
		}
		
		/*****Game end and clean the round**/
		private WinnerInfo[] playerWinning;
		/// <summary>
		/// gameover stays true, as needCleanTable reports, until cleanTable calls resetGame.
		/// </summary>
		public void setGameWinner(WinnerInfo[] players)
		{
			playerWinning = players;

			gameover = true;
			setSync(DateTime.Now.Ticks);
		}

		public WinnerInfo[] getWinningPlayers()
		{
			return playerWinning;
		}

		/// <summary>
		/// Resets each player for a new hand, then the table state, then stamps the change through
		/// setSync.
		/// </summary>
		public void cleanTable()
		{
			for (int i = 0; i < otherplayers.Count; i++)
			{
				otherplayers[i].resetForNewGame();
			}

			resetGame();

			setSync(DateTime.Now.Ticks);
		}

		public bool needCleanTable()
		{
			return gameover;
		}

		private bool foldend = false;
		public bool isFoldEnd()
		{
			return foldend;
		}

		public void setFoldEnd()
		{
			foldend = true;
		}

		/// <summary>
		/// Reset to 3; each minusNoActionCount call lowers it and returns the new value, so the
		/// third call after a reset returns 0.
		/// </summary>
		private int noActionCount;
		public int minusNoActionCount()
		{
			noActionCount--;
			return noActionCount;
		}

		public void resetNoActionCount()
		{
			noActionCount = 3;
		}
		
		private int lastActionUser;
		public void setLastActionUser(int curruser)
		{
			lastActionUser = curruser;
		}

		public int getLastActionUser()
		{
			return lastActionUser;
		}
	}
	}
	/// <summary>
	/// Caches downloaded textures as PNG files under the app's persistent data folder, each named
	/// by its URL's string hash code.
	/// </summary>
	public class LocalImageCache
	{
		string CACHEROOT = Application.persistentDataPath + "/temp/texture/";

		public LocalImageCache()
		{
		}

		/// <summary>
		/// Creates the cache folder or, if it exists, deletes every file in it, so cached images
		/// last only until the next call; any IO error is swallowed and the folder may then be
		/// missing.
		/// </summary>
		public void initializeCache()
		{
			try
			{
				if (!System.IO.Directory.Exists(CACHEROOT))
				{
					System.IO.Directory.CreateDirectory(CACHEROOT);
				}
				else
				{
					string[] files = System.IO.Directory.GetFiles(CACHEROOT);
					foreach (string s in files)
					{
						System.IO.File.Delete(s);
					}
				}
			}
			catch (Exception)
			{

			}
		}

		public WWW getImage(string url)
		{
			if (System.IO.File.Exists(CACHEROOT + url.GetHashCode()))
			{
				string file = CACHEROOT + url.GetHashCode();
				return new WWW("file:///" + file);
			}

			return null;
		}

		/// <summary>
		/// Overwrites any existing file for this URL; the folder must exist, as initializeCache
		/// ensures, or WriteAllBytes throws.
		/// </summary>
		public void saveImage(string url, Texture2D texture)
		{
			byte[] _bytes = texture.EncodeToPNG();
            System.IO.File.WriteAllBytes(CACHEROOT + url.GetHashCode(), _bytes);
		}
	}
