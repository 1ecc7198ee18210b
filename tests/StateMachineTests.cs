/*
 * Checks the state machine's rules with test states that log their activation, deactivation and
 * updates to a shared list. States are child objects of the machine, and GotoState looks them up
 * by type among those children. Root resets the loop and the log before each test and activates a
 * new machine. Tests then compare the log or the states' own fields against the expected order of
 * calls.
 */
using System.Collections.Generic;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace Game.Tests
{
	/// <summary>The rules of the state machine that the game's flow rests on.</summary>
	public class StateMachineTests
	{
		/// <summary>
		/// One log for all test states; Root clears it, so each test sees only its own calls.
		/// </summary>
		private static readonly List<string> log = new List<string>();

		private abstract class LoggingState : State
		{
			protected override void OnActivate() => log.Add("activate " + GetType().Name);
			protected override void OnDeactivate() => log.Add("deactivate " + GetType().Name);
			protected override void OnActiveUpdate() => log.Add("update " + GetType().Name);
			/// <summary>
			/// Make the base class's protected owner and time readable to the asserts.
			/// </summary>
			public StateMachine Owner => stateMachine;
			public float TimeInState => timeInState;
		}

		private abstract class BaseTestState : LoggingState
		{
		}

		private class DerivedTestState : BaseTestState
		{
		}

		private class OtherState : LoggingState
		{
		}

		/// <summary>
		/// Moves on while it is still activating, to test a transition nested inside another.
		/// </summary>
		private class ForwardingState : LoggingState
		{
			protected override void OnActivate()
			{
				base.OnActivate();
				stateMachine.GotoState<DerivedTestState>();
			}
		}

		private class DataState : StateWithData<DataState.Data>
		{
			public class Data : StateData
			{
				public int Value;
			}

			public int Received;
			/// <summary>
			/// Reads the data in OnActivate, so a value there proves the data was set before
			/// activation.
			/// </summary>
			protected override void OnActivate() => Received = stateData.Value;
			protected override void OnDeactivate() { }
			protected override void OnActiveUpdate() { }
		}

		private class NestedMachine : StateMachine
		{
			/// <summary>
			/// Moves to its own child state as soon as the root activates it.
			/// </summary>
			protected override void OnActivate() => GotoState<DerivedTestState>();
		}

		/// <summary>
		/// Adds a state as a child of the given machine, where that machine finds it.
		/// </summary>
		private static T AddState<T>(Transform parent) where T : Component
		{
			var go = new GameObject(typeof(T).Name);
			go.transform.SetParent(parent);
			return go.AddComponent<T>();
		}

		private static StateMachine Root()
		{
			PlayerLoop.Reset();
			log.Clear();
			var machine = new GameObject("Machine").AddComponent<StateMachine>();
			// Activates the machine with no data so that it takes GotoState calls.
			machine.Activate(null);
			return machine;
		}

		[Fact]
		public void GotoStateFindsTheStateDerivedFromTheRequestedBaseType()
		{
			StateMachine machine = Root();
			var state = AddState<DerivedTestState>(machine.transform);

			// Asking for the abstract base finds its one derived child and activates it.
			machine.GotoState<BaseTestState>();

			Assert.Same(machine, state.Owner);
			Assert.Equal(new[] { "activate DerivedTestState" }, log);
		}

		[Fact]
		public void GotoStateFromInsideOnActivateDeactivatesTheForwardingStateAndEndsInTheTarget()
		{
			StateMachine machine = Root();
			AddState<ForwardingState>(machine.transform);
			AddState<DerivedTestState>(machine.transform);

			machine.GotoState<ForwardingState>();

			// The forwarding state is deactivated before the target activates, so two states are
			// never active at once.
			Assert.Equal(new[] { "activate ForwardingState", "deactivate ForwardingState", "activate DerivedTestState" }, log);
		}

		[Fact]
		public void GotoStateHandsTheDataOverBeforeActivation()
		{
			StateMachine machine = Root();
			var state = AddState<DataState>(machine.transform);

			// The data's 7 arrives in the state.
			machine.GotoState<DataState, DataState.Data>(new DataState.Data { Value = 7 });

			Assert.Equal(7, state.Received);
		}

		[Fact]
		public void LeavingANestedMachineDeactivatesItsCurrentStateAndItsStatesStayItsOwn()
		{
			StateMachine root = Root();
			var nested = AddState<NestedMachine>(root.transform);
			var inner = AddState<DerivedTestState>(nested.transform);
			AddState<OtherState>(root.transform);

			root.GotoState<NestedMachine>();
			// Only the nested machine's inner state logs, because the machine itself is not a
			// logging state.
			Assert.Equal(new[] { "activate DerivedTestState" }, log);
			Assert.Same(nested, inner.Owner);

			// The root's own lookup does not reach into the nested machine's states
			Assert.Throws<System.InvalidOperationException>(() => root.GotoState<DerivedTestState>());

			// Clears the log so that only the move away from the nested machine is compared.
			log.Clear();
			root.GotoState<OtherState>();
			Assert.Equal(new[] { "deactivate DerivedTestState", "activate OtherState" }, log);
		}

		[Fact]
		public void OnlyTheActiveStateIsUpdatedAndCountsItsTime()
		{
			StateMachine machine = Root();
			var first = AddState<DerivedTestState>(machine.transform);
			AddState<DataState>(machine.transform);
			machine.GotoState<DerivedTestState>();

			PlayerLoop.Run(0.5f);
			// Half a second of loop time counts as 0.45 to 0.55 in the state, which leaves room
			// for frame steps.
			Assert.InRange(first.TimeInState, 0.45f, 0.55f);

			machine.GotoState<DataState, DataState.Data>(new DataState.Data());
			int updates = log.Count;
			PlayerLoop.Run(0.5f);
			// The data state has empty hooks, and the former state is no longer updated, so the
			// log stays unchanged.
			Assert.Equal(updates, log.Count);
		}
	}
}
