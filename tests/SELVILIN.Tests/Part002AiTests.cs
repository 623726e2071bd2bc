/*
 * Tests for the NPC emotion model. Helpers build the ScriptableObject assets: actions with an
 * effect, named entities, moral codes, personality traits and brains. Each test feeds
 * EmotionalEvents to ProcessEvent or sets levels directly, then reads the emotion levels back.
 * Round cuts levels to three decimals so that float noise does not break exact array equality.
 * Every expected level below is consistent with taking the mean of the magnitudes of the attitude
 * towards the patient and the action's effect, then weighting that mean by personality.
 */
using System.Collections.Generic;
using SELVILIN.AI;
using UnityEngine;
using Xunit;
using Emotion = SELVILIN.AI.EmotionalState.Emotion;
using Mental = SELVILIN.AI.EmotionalState.MentalEmotion;
using General = SELVILIN.AI.EmotionalState.EmotionalGeneralState;

namespace SELVILIN.Tests
{
	public class Part002AiTests : EngineTest
	{
		/// <summary>
		/// An Action whose only field set here is its effect, a value from -1 to 1 that gives the
		/// action's sign and strength.
		/// </summary>
		static Action Act(float pEffect) => ScriptableObject.CreateInstance<Action>().Set("_effect", pEffect);
		static ObjectEntity Thing(string pName) => ScriptableObject.CreateInstance<ObjectEntity>().Set("_name", pName);

		static NPCMoralCode Code(ObjectAttitude[] pObjects = null, params CommendableAttitude[] pActions) => ScriptableObject.CreateInstance<NPCMoralCode>()
			.Set("_objectAttitudes", new List<ObjectAttitude>(pObjects ?? new ObjectAttitude[0])).Set("_commendableAttitude", new List<CommendableAttitude>(pActions));

		static PersonalityTrait Trait(NPCBrain.EmotionFloat[] pIntensity, params NPCBrain.EmotionFloat[] pDecrease) =>
			ScriptableObject.CreateInstance<PersonalityTrait>().Set("_intensityFactor", pIntensity).Set("_decreaseFactor", pDecrease);

		/// <summary>
		/// The default struct is boxed before the fields are set. Both values then land on one
		/// boxed instance, and the cast unboxes a copy that carries them; setting them on an
		/// unboxed value would only change a temporary copy.
		/// </summary>
		static NPCBrain.EmotionFloat Factor(Emotion pEmotion, float pValue) => (NPCBrain.EmotionFloat)((object)default(NPCBrain.EmotionFloat)).Set("_emotion", pEmotion).Set("_value", pValue);

		static float[] Round(params float[] pLevels) => System.Array.ConvertAll(pLevels, l => System.MathF.Round(l, 3));

		/// <summary>A brain asset as the inspector fills it: personality 0 weighs 1 (curve from 0 at -1 to 2 at 1), and fading halves a level.</summary>
		internal static NPCBrain Brain(string pName, NPCMoralCode pCode = null, float pExtraversion = 0f, float pNeuroticism = 0f, params PersonalityTrait[] pTraits)
		{
			// All fields are filled before Init runs. The influence curve is linear from (-1, 0)
			// to (1, 2), so it maps a personality value p to weight p + 1: a value of 0 weighs 1,
			// 0.3 weighs 1.3, and -0.5 weighs 0.5.
			NPCBrain brain = ScriptableObject.CreateInstance<NPCBrain>().Set("_name", pName).Set("_moralCode", pCode ?? Code())
				.Set("_personalityTraits", new List<PersonalityTrait>(pTraits)).Set("_extraversion", pExtraversion).Set("_neuroticisme", pNeuroticism)
				.Set("_influenceOnEmotion", AnimationCurve.Linear(-1f, 0f, 1f, 2f))
				.Set("_influenceOnPositiveEmotionDecrease", AnimationCurve.Linear(0f, 0f, 1f, 0.5f))
				.Set("_influenceOnNegativeEmotionDecrease", AnimationCurve.Linear(0f, 0f, 1f, 0.5f));
			brain.Init();
			return brain;
		}

		[Fact]
		public void EntitiesMatchByNameOrByKind()
		{
			ObjectEntity knife = Thing("knife");

			Assert.True(knife.Equals(Thing("knife")));
			Assert.False(knife.Equals(Thing("fork")));
			// The set keeps only one entry, so two entities with the same name must also give the
			// same hash code.
			Assert.Single(new HashSet<IPatient> { knife, Thing("knife") });
			// Two fresh XEntity objects, which have no name, compare equal.
			Assert.True(new XEntity().Equals(new XEntity()));
		}

		[Fact]
		public void AnNpcIsGladWhenAFriendIsHelped()
		{
			NPCBrain alice = Brain("Alice"), bob = Brain("Bob");
			alice.InitialiseCharacterAttitudes(new Dictionary<IntelligentEntity, float> { { bob, 0.6f } });

			alice.ProcessEvent(new EmotionalEvent(null, bob, Act(0.8f), 1f));

			// Worked number: (attitude 0.6 + effect 0.8) / 2 = 0.7, and with personality 0 the
			// weight is 1.
			Assert.Equal(0.7f, alice.Joy, 3);
			Assert.Equal((Emotion.Joy, Mental.Happy, General.Positive), (alice.HigherTriggeredEmotion, alice.HigherMentalEmotion, alice.EmotionalSimpleState));
		}

		[Fact]
		public void ActionsAreJudgedByTheMoralCodeAndOnlyWhenCertain()
		{
			Action theft = Act(0.2f), gift = Act(0.5f);
			NPCBrain alice = Brain("Alice", Code(null, new CommendableAttitude(theft, -0.9f)));

			// The code judges theft at -0.9. Another's theft against her raises Anger to 0.9, and
			// her own theft gives Shame 0.9, even though this event has certainty -1.
			alice.ProcessEvent(new EmotionalEvent(new XEntity(), alice, theft, 1f));
			alice.ProcessEvent(new EmotionalEvent(alice, null, theft, -1f));
			alice.ProcessEvent(new EmotionalEvent(new XEntity(), null, gift, 1f));
			// Her own gift, with certainty only 0.5, leaves Pride at 0.
			alice.ProcessEvent(new EmotionalEvent(alice, null, gift, 0.5f));

			// The code's judgement wins over the theft's own effect; the gift, not listed, is judged by its effect.
			Assert.Equal(new[] { 0.9f, 0.9f, 0.5f, 0f }, Round(alice.Anger, alice.Shame, alice.Admiration, alice.Pride));
		}

		[Fact]
		public void EventsWithoutAgentWeighTheActionAgainstTheFeelingForThePatient()
		{
			ObjectEntity knife = Thing("knife");
			NPCBrain alice = Brain("Alice", Code(new[] { new ObjectAttitude(knife, -0.7f) })), bob = Brain("Bob");
			alice.InitialiseCharacterAttitudes(new Dictionary<IntelligentEntity, float> { { bob, -0.4f } });

			alice.ProcessEvent(new EmotionalEvent(null, bob, Act(0.8f), 1f));     // an enemy helped: sad
			alice.ProcessEvent(new EmotionalEvent(null, bob, Act(-0.8f), 0.5f));  // an enemy maybe harmed: hope
			alice.ProcessEvent(new EmotionalEvent(null, alice, Act(0.4f), 0f));   // her own good did not come: disappointed
			alice.ProcessEvent(new EmotionalEvent(null, Thing("rope"), Act(-0.6f), 0f)); // unknown thing, harm averted: relief
			alice.ProcessEvent(new EmotionalEvent(null, alice, Act(-0.2f), 0.5f)); // harm to her may come: fear
			alice.ProcessEvent(new EmotionalEvent(null, bob, Act(0.2f), 1f));     // a weaker sad event does not lower sadness
			alice.ProcessEvent(new EmotionalEvent(null, knife, Act(-0.6f), 1f));  // a hated thing broken: joy

			// Worked numbers: Sadness is (0.4 + 0.8) / 2 = 0.6. Relief is (0 + 0.6) / 2 = 0.3 for
			// the unknown rope. The later sad event gives only (0.4 + 0.2) / 2 = 0.3, so Sadness
			// keeps its 0.6. Joy is (0.7 + 0.6) / 2 = 0.65 for the hated knife.
			Assert.Equal(new[] { 0.6f, 0.6f, 0.7f, 0.3f, 0.6f, 0.65f }, Round(alice.Sadness, alice.Hope, alice.Disappointment, alice.Relief, alice.Fear, alice.Joy));
		}
		[Fact]
		public void PersonalityWeighsEachEmotionByTheAverageOfItsNonzeroFactors()
		{
			// Joy and Hope: (extraversion 0.5 + trait 0.1) / 2 = 0.3; Sadness: neuroticism -0.5 alone, the trait's 0 takes no part.
			PersonalityTrait trait = Trait(new[] { Factor(Emotion.Joy | Emotion.Hope, 0.1f), Factor(Emotion.Sadness, 0f) });
			NPCBrain alice = Brain("Alice", null, 0.5f, -0.5f, trait);

			alice.ProcessEvent(new EmotionalEvent(null, alice, Act(0.2f), 1f));
			alice.ProcessEvent(new EmotionalEvent(null, alice, Act(0.2f), 0.5f));
			alice.ProcessEvent(new EmotionalEvent(null, alice, Act(-0.2f), 1f));

			// Strength (1 + 0.2) / 2 = 0.6, weighed 1.3 for Joy and Hope and 0.5 for Sadness.
			Assert.Equal(new[] { 0.78f, 0.78f, 0.3f }, Round(alice.Joy, alice.Hope, alice.Sadness));
		}

		[Fact]
		public void MentalEmotionsFollowTheLevelsThroughTheTriggerAndSaturationBands()
		{
			NPCBrain alice = Brain("Alice");
			(Emotion, Mental, General) State() => (alice.HigherTriggeredEmotion, alice.HigherMentalEmotion, alice.EmotionalSimpleState);

			alice.Fear = 0.3f;
			Assert.Equal((Emotion.None, Mental.Normal, General.Neutral), State());
			alice.Fear = 0.9f;
			// Fear at 0.3 triggers nothing, 0.5 gives Scared, and 0.9 gives Terrorized.
			Assert.Equal((Emotion.Fear, Mental.Terrorized, General.Negative), State());
			alice.Fear = 0.5f;
			Assert.Equal((Emotion.Fear, Mental.Scared, General.Negative), State());
			alice.Joy = 0.6f;
			// Joy at 0.6 beats Fear at 0.5, so Joy becomes the leading emotion and the general
			// state turns Positive.
			Assert.Equal((Emotion.Joy, Mental.Happy, General.Positive), State());
			alice.Joy = 0.1f;
			alice.Fear = 0.2f;
			// With only Fear at 0.3, the general state was Neutral; with Joy 0.1 and Fear 0.2,
			// none triggered, it is Normal, so the two states are kept apart.
			Assert.Equal((Emotion.None, Mental.Normal, General.Normal), State());
		}

		[Fact]
		public void EmotionsFadeByTheirCurveAndThePersonality()
		{
			NPCBrain alice = Brain("Alice", null, 0f, 0f, Trait(new NPCBrain.EmotionFloat[0], Factor(Emotion.Joy, 0.5f)));
			alice.Joy = 0.8f;
			alice.Sadness = 0.6f;
			alice.Anger = 0.01f;

			alice.ComputeTimeEmotionalDecrease();

			// Halved, Joy weighed 1.5 by its decrease factor; a level at or below 0.02 is left alone.
			Assert.Equal(new[] { 0.6f, 0.3f, 0.01f }, Round(alice.Joy, alice.Sadness, alice.Anger));
			// Joy at 0.6 after fading is still in the Happy band seen in the state test.
			Assert.Equal(Mental.Happy, alice.HigherMentalEmotion);
		}

		[Fact]
		public void AttitudesTowardsCharactersStayWithinOneAndMustBeKnown()
		{
			NPCBrain alice = Brain("Alice"), bob = Brain("Bob"), carol = Brain("Carol");
			alice.InitialiseCharacterAttitudes(new Dictionary<IntelligentEntity, float> { { bob, 0.5f } });

			alice.ChangeCharacterAttitude(bob, 0.8f);
			// 0.5 + 0.8 is clamped to 1, and 1 - 2.5 is clamped to -1.
			Assert.Equal(1f, alice.GetCharacterAttitude(bob));
			alice.ChangeCharacterAttitude(bob, -2.5f);
			Assert.Equal(-1f, alice.GetCharacterAttitude(bob));
			// Both reading and changing the attitude for a character missing from the dictionary
			// throw.
			Assert.Throws<KeyNotFoundException>(() => alice.GetCharacterAttitude(carol));
			Assert.Throws<KeyNotFoundException>(() => alice.ChangeCharacterAttitude(carol, 0.1f));

			// Bob now hated, his luck saddens her; Carol, unknown, counts as 0 and is judged by the action alone.
			alice.ProcessEvent(new EmotionalEvent(null, bob, Act(0.6f), 1f));
			alice.ProcessEvent(new EmotionalEvent(null, carol, Act(0.6f), 1f));
			// Worked numbers: Sadness is (1 + 0.6) / 2 = 0.8 for the now hated character, and Joy
			// is (0 + 0.6) / 2 = 0.3 for the unknown one.
			Assert.Equal(new[] { 0.8f, 0.3f }, Round(alice.Sadness, alice.Joy));
		}

		[Fact]
		public void MoralCodeAnswersForListedThingsAndActionsAndFallsBack()
		{
			ObjectEntity knife = Thing("knife");
			Action theft = Act(-0.3f), gift = Act(0.4f);
			NPCMoralCode code = Code(new[] { new ObjectAttitude(knife, -0.7f) }, new CommendableAttitude(theft, -1f));

			Assert.Equal((true, false), (code.HasObjectAttitude(knife), code.HasObjectAttitude(Thing("rope"))));
			Assert.Equal((-0.7f, 0f), (code.GetObjectAttitude(knife), code.GetObjectAttitude(Thing("rope"))));
			// An unlisted object falls back to 0, and an unlisted action falls back to its own
			// effect of 0.4.
			Assert.Equal((-1f, 0.4f), (code.GetCommendableAttitude(theft), code.GetCommendableAttitude(gift)));
		}
	}
}
