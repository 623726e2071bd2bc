/*
 * Checks the graph layer: operators resolved on values, exposed properties written as ink
 * literals, the order and position of node ports, graph containers, id regeneration, legacy
 * parameter migration and parameter renaming. The nested Graph subclass supplies a plain group
 * list so tests can add groups to it directly. Group builds groups whose node arrays are empty
 * except for the entry and the go-tos. Port and Link build unconnected and connected ports whose
 * guid is the port name followed by "Guid".
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Microsoft.CSharp.RuntimeBinder;
using SELVILIN.Graph;
using SELVILIN.RPG;
using UnityEngine;
using UnityEngine.UIElements;
using Xunit;
using Op = SELVILIN.Graph.ArithmeticUtility.Operator;
using Test = SELVILIN.Graph.LogicalTest.LogicalOperation;

namespace SELVILIN.Tests
{
	public class Part009GraphTests : EngineTest
	{
		private static PortData Port(string pName) => new PortData(new PortData.PortInfo(pName, pName + "Guid"), null);

		[Fact]
		public void ArithmeticResolvesEachOperatorAndPrintsIt()
		{
			// With 5 and 3: 5+3=8, 5-3=2, 5*3=15, 5/3=1 (integer division), 5%3=2, and None yields
			// 0.
			Assert.Equal(new[] { 8, 2, 15, 1, 2, 0 }, new[] { Op.Addition, Op.Subtraction, Op.Multiplication, Op.Division, Op.Modulus, Op.None }
				.Select(o => ArithmeticUtility.Resolve(5, 3, o)));
			// A float left operand keeps the fraction, so 5f/2 gives 2.5 rather than 2.
			Assert.Equal(2.5f, ArithmeticUtility.Resolve(5f, 2, Op.Division));
			// Modulus prints as "%" with the name "Modulo", and None has no printed form (null).
			Assert.Equal(("%", "Modulo", null), (ArithmeticUtility.OperatorPrintedValue(Op.Modulus), ArithmeticUtility.OperatorValue(Op.Modulus), ArithmeticUtility.OperatorPrintedValue(Op.None)));
		}

		[Fact]
		public void ArithmeticFailsOnlyWhenEvaluatedAndEnumsCountAsArithmeticNotNumeric()
		{
			// Mixing an int with a float, or an integer division by zero, is expected to throw
			// only when Resolve runs.
			Assert.Throws<RuntimeBinderException>(() => ArithmeticUtility.Resolve(5, 2.5f, Op.Addition));
			Assert.Throws<DivideByZeroException>(() => ArithmeticUtility.Resolve(5, 0, Op.Division));
			// Enum counts as arithmetic but not as numeric.
			Assert.Equal((false, true), (ArithmeticUtility.IsNumeric(IValuable.ValuableType.Enum), ArithmeticUtility.IsArithmetic(IValuable.ValuableType.Enum)));
		}

		[Fact]
		public void LogicalTestsCompareValuesEnumsNullsAndFlags()
		{
			// With 3 and 5, only Different, SmallerOrEqual and Smaller hold.
			Assert.Equal(new[] { false, true, false, false, true, true }, new[] { Test.Equals, Test.Different, Test.GreaterOrEqual, Test.Greater, Test.SmallerOrEqual, Test.Smaller }
				.Select(t => LogicalTest.Resolve(3, 5, t)));
			Assert.True(LogicalTest.ResolveEnum(BaseTest.Difficulty.Hard, BaseTest.Difficulty.Easy, Test.Greater));
			// The single-value overload handles the null and boolean checks.
			Assert.Equal((true, true), (LogicalTest.Resolve((object)null, Test.IsNull), LogicalTest.Resolve(false, Test.IsFalse)));
			Assert.Equal(("&&", "||"), (LogicalTest.OperatorPrintedValue(LogicalTest.LogicalOperator.And), LogicalTest.OperatorPrintedValue(LogicalTest.LogicalOperator.Or)));
		}

		[Fact]
		public void OperationsOutsideEachTestAnswerFalse()
		{
			// An operation that does not apply to the given values answers false instead of
			// throwing: Has on two ints, IsTrue on a non-bool, IsNotNull on a bool.
			Assert.False(LogicalTest.Resolve(3, 3, Test.Has));
			Assert.False(LogicalTest.Resolve(new object(), Test.IsTrue));
			Assert.False(LogicalTest.Resolve(true, Test.IsNotNull));
		}

		[Fact]
		public void ExposedPropertiesWriteInkLiteralsAndGiveTheirValue()
		{
			var props = new BaseExposedProperty[] { new ExposedInteger("Gold", 3, false), new ExposedFloat("Speed", 1.5f, true),
				new ExposedBoolean("Open", true, false), new ExposedString("Name", "Ann", false), new ExposedUnknow("Mood", false) };

			// The expected literals are an integer as is, a float with a period, a lowercase
			// boolean, a quoted string, and the unknown kind as "Unknow".
			Assert.Equal(new[] { "3", "1.5", "true", "\"Ann\"", "Unknow" }, props.Select(p => p.InkFormatedValue));
			// Asking the unknown property for a string gives null.
			Assert.Equal(("Gold", 3, null), (props[0].PrintedValue, props[0].GetValue<int>(), props[4].GetValue<string>()));
		}

		[Fact]
		public void ExposedPropertyRefusesAnotherTypeAndMatchesByNameOnly()
		{
			// Reading an integer property as a string throws InvalidOperationException.
			Assert.Throws<InvalidOperationException>(() => new ExposedInteger("Gold", 3, false).GetValue<string>());
			// Equality compares only names, so an integer and a boolean both named "Health" are
			// equal.
			Assert.True(new ExposedInteger("Health", 1, false) == new ExposedBoolean("Health", true, true));
			Assert.True(new ExposedInteger("Health", 1, false) != null);
		}

		[Fact]
		public void NodesListTheirOutputsInFlowOrder()
		{
			// Switch ports list the cases in their given order and then the fallback.
			var cases = new[] { new StringPortData(new PortData.PortInfo("a", "aGuid"), null, "a"), new StringPortData(new PortData.PortInfo("b", "bGuid"), null, "b") };
			var switchNode = new SwitchNodeData("s", new[] { "in" }, "Switch", new Vector2(10.6f, -3.4f), cases, Port("fallback"));
			var branch = new ConditionalNodeData("c", null, "If", Vector2.zero, Port("true"), Port("false"), null);

			Assert.Equal(new[] { "a", "b", "fallback" }, switchNode.PortsData.Select(p => p.PortName));
			Assert.Equal(new[] { "true", "false" }, branch.PortsData.Select(p => p.PortName));
			// The last constructor flag decides whether a stop node lists its out port: false
			// gives none, true gives one.
			Assert.Equal((0, 1), (new StopNodeData("e", null, "End", Vector2.zero, Port("out"), false).PortsData.Length,
				new StopNodeData("e", null, "End", Vector2.zero, Port("out"), true).PortsData.Length));

			// The expected (11.5, -3) means the constructor rounded (10.6, -3.4) to (11, -3) and
			// the offset was then added without rounding.
			switchNode.AddPosOffset(new Vector2(0.5f, 0));
			Assert.Equal(new Vector2(11.5f, -3), switchNode.Position);
		}

		[Fact]
		public void TestDescriptionCountsAssistsAfterTheMainInput()
		{
			// The first input is the main one and the rest are assists, so three inputs read "2
			// Assist".
			var test = new GenericTestData(Rules.BodyPart.Head, BaseTest.Difficulty.Hard, new List<string> { "main", "ally1", "ally2" }, null);

			Assert.Equal(("Hard Head test preview 2 Assist", "Head"), (test.ToString(), test.TargetType));
			// A test built from only a main input shows Normal difficulty, a None target and no
			// assist count.
			Assert.Equal("Normal None test preview ", new TestData<Rules.BodyPart>("main").ToString());
		}

		[Fact]
		public void ResizableTextFieldStacksAboveTheUpperHeightAndReturnsToARowBelowTheLower()
		{
			var field = new TextFieldResizable("Text", "Hello", 80);
			// Walks the field's children (second child, then first, then first) down to the
			// element whose layout size drives the switch.
			var text = field.ElementAt(1).ElementAt(0).ElementAt(0);
			var layouts = new List<FlexDirection>();
			// With 80 as the constructor's number, the heights 50, 70, 50 and 30 are expected to
			// give Row, Column, Column and Row. At 50 after 70 the field stays stacked, and only
			// 30 returns it to a row, so there are two separate thresholds.
			foreach (float height in new[] { 50f, 70f, 50f, 30f })
			{
				text.SetLayout(new Rect(0, 0, 100, height));
				layouts.Add(field.resolvedStyle.flexDirection);
			}

			Assert.Equal(new[] { FlexDirection.Row, FlexDirection.Column, FlexDirection.Column, FlexDirection.Row }, layouts);
		}
			/// <summary>
			/// Exposes LinkedFileData's constructor so a test can wrap an asset.
			/// </summary>
			private class FileLink : LinkedFileData { public FileLink(UnityEngine.Object pAsset) : base(pAsset) { } }

		private class Graph : GraphDataContainer<FileLink, QuestNodeData, FlowGroupData<QuestNodeData>>
		{
			public readonly List<FlowGroupData<QuestNodeData>> Groups = new List<FlowGroupData<QuestNodeData>>();
			public override List<FlowGroupData<QuestNodeData>> AllGroups => Groups;
		}

		/// <summary>
		/// Every node array except the entry and go-tos is empty, so GroupedNodes lists just those
		/// two.
		/// </summary>
		private static FlowGroupData<QuestNodeData> Group(string pTitle, Vector2 pPosition, OutputNodeData pEntry, FlowNodeData[] pGoTos) =>
			new FlowGroupData<QuestNodeData>(pTitle, pPosition, pEntry, new NodeData[0], new PropertyNodeData[0], new SwitchNodeData[0], new ConditionalNodeData[0],
				new ConstantValueNodeData[0], new OutputNodeData[0], new OperationNodeData[0], new QuestNodeData[0], new RPGTestNodeData<OWH.Skill.SkillType>[0],
				new RPGTestNodeData<OWH.Attribute.AttributeType>[0], new MultipleOutputNodeData[0], new TypedParameter[0], pGoTos, new TunnelNodeData[0], new NodeData[0], new StopNodeData[0]);

		/// <summary>
		/// Connects the port to node pNode at input guid "inGuid", which is the link GenerateNewGUI
		/// must rewrite.
		/// </summary>
		private static PortData Link(string pName, string pNode) =>
			new PortData(new PortData.PortInfo(pName, pName + "Guid"), new[] { new PortData.ConnectedPortInfo(pNode, "inGuid") });

		[Fact]
		public void GraphAssetListsItsNodesByKindAndItsGroupsAfterThem()
		{
			var graph = ScriptableObject.CreateInstance<Graph>();
			graph.StopNodeData.Add(new StopNodeData("stop", null, "End", Vector2.zero, Port("out"), false));
			graph.EntryNodeData.Add(new OutputNodeData("entry", null, "Start", Vector2.zero, Link("next", "stop")));
			graph.GoToNodeData.Add(new FlowNodeData("goto", null, "Go", Vector2.zero, false, "Intro", null, null));
			var goTo = new FlowNodeData("inner", null, "Go", Vector2.zero, true, "pTarget", null, null);
			graph.Groups.Add(Group("Intro", Vector2.zero, new OutputNodeData("groupEntry", null, "In", Vector2.zero, Port("out")), new[] { goTo }));

			// AllNodes lists entries, then go-tos, then stop nodes, whatever order they were added
			// in. Nodes inside groups are not listed.
			Assert.Equal(new[] { "entry", "goto", "stop" }, graph.AllNodes.Select(n => n.Guid));
			// AllGraphElements lists the nodes first and then the groups, matched here by title.
			Assert.Equal(new[] { "Start", "Go", "End", "Intro" }, graph.AllGraphElements.Select(e => e.Title));
			Assert.Equal(new[] { "groupEntry", "inner" }, graph.Groups[0].GroupedNodes.Select(n => n.Guid));
			// The go-to built with true and the target "pTarget" reports its destination as a
			// variable.
			Assert.True(goTo.DestinationIsAVariable);
		}

		[Fact]
		public void CopiedGraphGetsFreshIdsAndKeepsItsLinksEvenWithAnUnconnectedPort()
		{
			var graph = ScriptableObject.CreateInstance<Graph>();
			graph.EntryNodeData.Add(new OutputNodeData("entry", null, "Start", Vector2.zero, Link("next", "end")));
			graph.EntryNodeData.Add(new OutputNodeData("loose", null, "Loose", Vector2.zero, Port("out")));
			// The set-value node is given no output port at all (null).
			graph.SetValueNodeData.Add(new OutputNodeData("end", null, "Set", Vector2.zero, null));

			// The copy gets new ids: "end" disappears and the three nodes stay distinct.
			graph.GenerateNewGUI();

			var ids = graph.AllNodes.Select(n => n.Guid).ToArray();
			Assert.DoesNotContain("end", ids);
			Assert.Equal(3, ids.Distinct().Count());
			// The entry's link now points at the new id of the set-value node. That node is third
			// in AllNodes, after the two entries, so the loose port did not break the rewrite.
			Assert.Equal(ids[2], graph.EntryNodeData[0].OutputPort.TargetNodes[0].NodeGuid);
		}

		[Fact]
		public void MovingAGraphMovesEveryNodeAndGroupAndLinksItsFiles()
		{
			var graph = ScriptableObject.CreateInstance<Graph>();
			graph.EntryNodeData.Add(new OutputNodeData("entry", null, "Start", new Vector2(10, 20), Port("out")));
			graph.Groups.Add(Group("Intro", new Vector2(-5, 0), null, new FlowNodeData[0]));
			var story = ScriptableObject.CreateInstance<Graph>();

			// Adding (100, -10) moves the entry from (10, 20) to (110, 10) and the group from (-5,
			// 0) to (95, -10).
			graph.AddOffsetPosition(new Vector2(100, -10));
			graph.SetLinkedFile(new[] { new FileLink(story) });

			Assert.Equal(new[] { new Vector2(110, 10), new Vector2(95, -10) }, graph.AllGraphElements.Select(e => e.Position));
			// The linked file keeps its asset, and its Path is expected to stay null.
			Assert.Equal((story, (string)null), (graph.LinkedFiles.Single().AssetFile, graph.LinkedFiles[0].Path));
		}

		[Fact]
		public void LegacyGroupParametersBecomeTypedParametersRegularOnesFirst()
		{
			// Set writes the private legacy fields read by InkParametersFromOldValue.
			var group = Group("Intro", Vector2.zero, null, new FlowNodeData[0]).Set("_parameters", new[] { "pName", "pCount" }).Set("_divertParameters", new[] { "->pNext" });

			// Regular names come first, typed Unknown. Divert names follow with "->" removed,
			// typed Group.
			Assert.Equal(new[] { ("pName", IValuable.ValuableType.Unknown), ("pCount", IValuable.ValuableType.Unknown), ("pNext", IValuable.ValuableType.Group) },
				group.InkParametersFromOldValue.Select(p => (p.Name, p.ValueType)));
			// A group with no legacy fields yields an empty list.
			Assert.Empty(Group("Outro", Vector2.zero, null, new FlowNodeData[0]).InkParametersFromOldValue);
		}

		[Fact]
		public void ExposedEnumsAndParametersWriteInkListsAndDiverts()
		{
			// An enum value is written as a list in parentheses.
			Assert.Equal("(Sc2)", new ExposedEnum<SELVILIN.Extensions.StoryScene>("Scene", SELVILIN.Extensions.StoryScene.Sc2, false).InkFormatedValue);
			// A parameter created from an ink divert keeps the arrow when exported.
			Assert.Equal("->pNext", new ExposedTypedParameter(TypedParameter.CreateFromInkParameter("->pNext")).InkFormatedValue);
			IStringValuable valuable = new ExposedValuableParameter(new ValuableParameterRuntime("pCount", IValuable.ValuableType.Int, "3"));
			valuable.StringValue = "4";
			// The same object answers differently by view: through BaseExposedProperty,
			// StringValue describes name, type and value; through IStringValuable it is the bare
			// value that was just set.
			Assert.Equal(("pCount: Int Value 4", "4"), (((BaseExposedProperty)valuable).StringValue, valuable.StringValue));
		}

		[Fact]
		public void FunctionParametersExportTheirValueAsInkLiterals()
		{
			// Each input becomes an ink literal: "1,5" becomes "1.5", "True" becomes "true", enum
			// and emotion values go in parentheses, a string is quoted, and a group parameter is a
			// divert.
			var parameters = new IParameter[] { new TypedParameter("pNext", IValuable.ValuableType.Group), new ValuableParameterRuntime("pSpeed", IValuable.ValuableType.Float, "1,5"),
				new ValuableParameterRuntime("pOpen", IValuable.ValuableType.Bool, "True"), new ValuableParameterRuntime("pScene", IValuable.ValuableType.Enum, "Intro"),
				new ValuableParameterRuntime("pMood", IValuable.ValuableType.Emotion, "Joy, Hope"), new ValuableParameterRuntime("pText", IValuable.ValuableType.String, "hi") };

			Assert.Equal(new[] { "->pNext", "1.5", "true", "(Intro)", "(Joy, Hope)", "\"hi\"" }, parameters.Select(p => p.ExportString));
		}

		[Fact]
		public void RenamingAParameterTellsTheOldNameAndACopyRenamesOnlyItself()
		{
			var original = new ValuableParameterRuntime("pCount", IValuable.ValuableType.Int, "3");
			// The copy constructor gives an independent parameter: renaming the copy leaves the
			// original's name alone and keeps the value "3".
			var copy = new ValuableParameterRuntime(original);
			var told = new List<string>();
			copy.OnNameChanged += told.Add;

			copy.Name = "pTotal";

			Assert.Equal(("pCount", "pTotal", "3"), (original.Name, copy.Name, copy.StringValue));
			// OnNameChanged passes the old name, once for the single rename.
			Assert.Equal(new[] { "pCount" }, told);
		}
}
}
