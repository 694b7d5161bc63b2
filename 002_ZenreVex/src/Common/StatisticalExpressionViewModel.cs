/*
 * Edits a statistical expression as text in which filter ids are shown as filter names, and checks
 * it on demand. SetModel turns ids into names for display, and GetModel parses names back into the
 * stored value and id list. Verify test-evaluates the parsed expression, enforcing a boolean or
 * numeric result when ShouldBeBoolean or ShouldBeDouble is set. Any text change clears IsVerified,
 * so verification must be rerun after each edit.
 */
using System;
using System.Diagnostics;
using System.Linq;
using System.Text.RegularExpressions;
using System.Runtime.CompilerServices;
using System.Windows.Input;
using Common;
using Common.Annotations;
using ZenreVex.Model;
using ZenreVex.Properties;

namespace ZenreVex.Common
{
	public class StatisticalExpressionViewModel : ViewModelBase<StatisticalExpression>
	{
		public bool ShouldBeBoolean;

		public bool ShouldBeDouble;

		private string value;

		[UsedImplicitly]
		public string Value
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get
			{
				return this.value;
			}
			[MethodImpl(MethodImplOptions.NoInlining)]
			set
			{
				// Assigning the same text does not reset verification.
				if (this.value != value)
				{
					this.value = value;
					IsVerified = false;
					RaisePropertyChanged(nameof(Value));
				}
			}
		}

		private bool isVerified;

		[UsedImplicitly]
		public bool IsVerified
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get
			{
				return this.isVerified;
			}
			[MethodImpl(MethodImplOptions.NoInlining)]
			set
			{
				isVerified = value;
				// Only a successful verification clears Error; setting false keeps the last
				// message.
				if (value)
				{
					Error = null;
				}
				RaisePropertyChanged(nameof(IsVerified));
			}
		}

		private string error;

		[UsedImplicitly]
		public string Error
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get
			{
				return this.error;
			}
			[MethodImpl(MethodImplOptions.NoInlining)]
			set
			{
				error = value;
				RaisePropertyChanged(nameof(Error));
			}
		}

		[UsedImplicitly]
		public ICommand VerifyCommand
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get
			{
				// A new command object is created on each read.
				return new RelayCommand(Verify);
			}
		}

		[UsedImplicitly]
		public ICommand OpenHelpCommand
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get
			{
				return new RelayCommand(delegate
				{
					Process.Start("explorer.exe", ((int)Config.ConfigLanguage.I.Language == 0) ? "http://help.example/Help/Index/ExpressionSyntax" : "http://help.example/Help/Index/ExpressionSyntax");
				});
			}
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public StatisticalExpressionViewModel([NotNull] StatisticalExpression model, bool setModel = true, object parent = null)
			: base(model, setModel, parent)
		{
		}

		public StatisticalExpressionViewModel([NotNull] StatisticalExpression model, bool shouldBeBoolean)
			: this(model)
		{
			ShouldBeBoolean = shouldBeBoolean;
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public override void SetModel(StatisticalExpression model)
		{
			// Goes through the setter, so loading new text marks the expression unverified.
			Value = model.Value;
			// Each whole number equal to an id is swapped for the filter's name, or kept as the id when no filter
			// is found. With id 12 named X, "12 > 0.5" becomes "X > 0.5".
			Value = Value == null ? null : Regex.Replace(Value, @"(?<![\w.])\d+(?![\w.])", match =>
				model.FiltersIds.Any(id => id.ToString() == match.Value)
					? (MultyEntityExtensions.GetFilter(int.Parse(match.Value))?.Name ?? match.Value)
					: match.Value);
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public override StatisticalExpression GetModel(StatisticalExpression model)
		{
			// ParseNames maps the displayed names back to ids; the model passed in is filled and
			// returned.
			StatisticalExpression statisticalExpression = StatisticalExpression.ParseNames(Value);
			model.Value = statisticalExpression.Value;
			model.FiltersIds = statisticalExpression.FiltersIds;
			return model;
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		private void Verify()
		{
			// Empty or whitespace text counts as valid without evaluation.
			if (string.IsNullOrWhiteSpace(Value))
			{
				IsVerified = true;
				return;
			}
			// Parsing happens before the try block, so only errors from test evaluation become the
			// Error message.
			StatisticalExpression expression = StatisticalExpression.ParseNames(Value);
			try
			{
				object test = ExpressionHelper.TestEvaluate(expression);
				if (ShouldBeBoolean & !(test is bool))
				{
					Error = Properties.Config.ExpressionResultShouldBeBool;
					IsVerified = false;
					return;
				}
				double discard = 0.0;
				// The numeric check parses the result's string form, so any result that prints as
				// a number passes.
				if (ShouldBeDouble && !double.TryParse(test.ToString(), out discard))
				{
					Error = Properties.Config.ExpressionResultShouldBeNumeric;
					IsVerified = false;
					return;
				}
				IsVerified = true;
			}
			catch (Exception ex)
			{
				Error = ex.Message;
				IsVerified = false;
			}
		}
	}
}
