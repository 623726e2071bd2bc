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
			Assert.Equal(new[] { 8, 2, 15, 1, 2, 0 }, new[] { Op.Addition, Op.Subtraction, Op.Multiplication, Op.Division, Op.Modulus, Op.None }
				.Select(o => ArithmeticUtility.Resolve(5, 3, o)));
			Assert.Equal(2.5f, ArithmeticUtility.Resolve(5f, 2, Op.Division));
			Assert.Equal(("%", "Modulo", null), (ArithmeticUtility.OperatorPrintedValue(Op.Modulus), ArithmeticUtility.OperatorValue(Op.Modulus), ArithmeticUtility.OperatorPrintedValue(Op.None)));
		}

		[Fact]
		public void ArithmeticFailsOnlyWhenEvaluatedAndEnumsCountAsArithmeticNotNumeric()
		{
			Assert.Throws<RuntimeBinderException>(() => ArithmeticUtility.Resolve(5, 2.5f, Op.Addition));
			Assert.Throws<DivideByZeroException>(() => ArithmeticUtility.Resolve(5, 0, Op.Division));
			Assert.Equal((false, true), (ArithmeticUtility.IsNumeric(IValuable.ValuableType.Enum), ArithmeticUtility.IsArithmetic(IValuable.ValuableType.Enum)));
		}

		[Fact]
		public void LogicalTestsCompareValuesEnumsNullsAndFlags()
		{
			Assert.Equal(new[] { false, true, false, false, true, true }, new[] { Test.Equals, Test.Different, Test.GreaterOrEqual, Test.Greater, Test.SmallerOrEqual, Test.Smaller }
				.Select(t => LogicalTest.Resolve(3, 5, t)));
			Assert.True(LogicalTest.ResolveEnum(BaseTest.Difficulty.Hard, BaseTest.Difficulty.Easy, Test.Greater));
			Assert.Equal((true, true), (LogicalTest.Resolve((object)null, Test.IsNull), LogicalTest.Resolve(false, Test.IsFalse)));
			Assert.Equal(("&&", "||"), (LogicalTest.OperatorPrintedValue(LogicalTest.LogicalOperator.And), LogicalTest.OperatorPrintedValue(LogicalTest.LogicalOperator.Or)));
		}

		[Fact]
		public void OperationsOutsideEachTestAnswerFalse()
		{
			Assert.False(LogicalTest.Resolve(3, 3, Test.Has));
			Assert.False(LogicalTest.Resolve(new object(), Test.IsTrue));
			Assert.False(LogicalTest.Resolve(true, Test.IsNotNull));
		}

		[Fact]
		public void ExposedPropertiesWriteInkLiteralsAndGiveTheirValue()
		{
			var props = new BaseExposedProperty[] { new ExposedInteger("Gold", 3, false), new ExposedFloat("Speed", 1.5f, true),
				new ExposedBoolean("Open", true, false), new ExposedString("Name", "Ann", false), new ExposedUnknow("Mood", false) };

			Assert.Equal(new[] { "3", "1.5", "true", "\"Ann\"", "Unknow" }, props.Select(p => p.InkFormatedValue));
			Assert.Equal(("Gold", 3, null), (props[0].PrintedValue, props[0].GetValue<int>(), props[4].GetValue<string>()));
		}

		[Fact]
		public void ExposedPropertyRefusesAnotherTypeAndMatchesByNameOnly()
		{
			Assert.Throws<InvalidOperationException>(() => new ExposedInteger("Gold", 3, false).GetValue<string>());
			Assert.True(new ExposedInteger("Health", 1, false) == new ExposedBoolean("Health", true, true));
			Assert.True(new ExposedInteger("Health", 1, false) != null);
		}

		[Fact]
		public void NodesListTheirOutputsInFlowOrder()
		{
			var cases = new[] { new StringPortData(new PortData.PortInfo("a", "aGuid"), null, "a"), new StringPortData(new PortData.PortInfo("b", "bGuid"), null, "b") };
			var switchNode = new SwitchNodeData("s", new[] { "in" }, "Switch", new Vector2(10.6f, -3.4f), cases, Port("fallback"));
			var branch = new ConditionalNodeData("c", null, "If", Vector2.zero, Port("true"), Port("false"), null);

			Assert.Equal(new[] { "a", "b", "fallback" }, switchNode.PortsData.Select(p => p.PortName));
			Assert.Equal(new[] { "true", "false" }, branch.PortsData.Select(p => p.PortName));
			Assert.Equal((0, 1), (new StopNodeData("e", null, "End", Vector2.zero, Port("out"), false).PortsData.Length,
				new StopNodeData("e", null, "End", Vector2.zero, Port("out"), true).PortsData.Length));

			switchNode.AddPosOffset(new Vector2(0.5f, 0));
			Assert.Equal(new Vector2(11.5f, -3), switchNode.Position);
		}

		[Fact]
		public void TestDescriptionCountsAssistsAfterTheMainInput()
		{
			var test = new GenericTestData(Rules.BodyPart.Head, BaseTest.Difficulty.Hard, new List<string> { "main", "ally1", "ally2" }, null);

			Assert.Equal(("Hard Head test preview 2 Assist", "Head"), (test.ToString(), test.TargetType));
			Assert.Equal("Normal None test preview ", new TestData<Rules.BodyPart>("main").ToString());
		}

		[Fact]
		public void MultiLevelPopupKeepsItsChoicesAndShowsTheDefault()
		{
			var popup = new MultiLevelPopupField<string>(new List<string> { "Intro", "Sc1" }, 1, v => "Scene/" + v);

			Assert.Equal(("Sc1", "Scene/Sc1", 2), (popup.value, popup.text, popup.choices.Count));
		}

		[Fact]
		public void ResizableTextFieldStacksAboveTheUpperHeightAndReturnsToARowBelowTheLower()
		{
			var field = new TextFieldResizable("Text", "Hello", 80);
			var text = field.ElementAt(1).ElementAt(0).ElementAt(0);
			var layouts = new List<FlexDirection>();
			foreach (float height in new[] { 50f, 70f, 50f, 30f })
			{
				text.SetLayout(new Rect(0, 0, 100, height));
				layouts.Add(field.resolvedStyle.flexDirection);
			}

			Assert.Equal(new[] { FlexDirection.Row, FlexDirection.Column, FlexDirection.Column, FlexDirection.Row }, layouts);
		}
	}
}
