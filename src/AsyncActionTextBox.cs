/*
 * Abstract WinForms text box that converts between a typed value and its text, and runs an action
 * once typing has paused. SetValue writes converted text and can mute the base TextChanged event
 * for that write. Every text change moves a shared deadline forward. The first change also starts
 * a delay loop that keeps sleeping until the deadline has passed, then converts the current text
 * and invokes the action. Derived types supply the two conversions, and the override delegates
 * take their place when set.
 */
using System;
using System.Linq;
using System.Threading.Tasks;
using System.Windows.Forms;
using log4net;
using System.Threading;

namespace DortaRia
{
	public abstract class AsyncActionTextBox<T> : TextBox
	{
		public Action<T> DebounceOnTextChanged { get; private set; }

		public Func<T, T> PreprocessExternalValue { get; private set; }
		public const int DEFAULT_DEBOUNCE_TIMER = 1200;

		private readonly long _debounceDuration = DEFAULT_DEBOUNCE_TIMER;

		/// <summary>
		/// Unix-millisecond deadline for the action. Zero means no delay loop is running, which
		/// OnTextChanged uses to decide whether to start one or only extend the wait.
		/// </summary>
		private long debounceTarget = 0;


		/// <summary>
		/// False only while SetValue assigns Text, so a programmatic update skips TextChanged
		/// subscribers unless triggerChange is true. The debounce in OnTextChanged runs either way.
		/// </summary>
		private bool _triggerTextWasChanged = true;

		protected abstract String ValueToString(T value);
		public Func<T, String> ValueToStringOverride { get; private set; }
		protected abstract T StringToValue(String text);
		public Func<String, T> StringToValueOverride { get; private set; }

		public void SetValue(T value, bool triggerChange = false)
		{
			if (PreprocessExternalValue != null) value = PreprocessExternalValue(value);
			try
			{

				_triggerTextWasChanged = triggerChange;
				if (ValueToStringOverride != null) this.Text = ValueToStringOverride(value);
				else this.Text = ValueToString(value);
			}
			finally
			{
				// Restored in finally so that a throwing converter cannot leave later user edits
				// muted.
				_triggerTextWasChanged = true;
			}
		}

		protected override void OnTextChanged(EventArgs e)
		{
			_log.Info($"OnTextChanged() called from: {Thread.CurrentThread.ManagedThreadId}");
			if (_triggerTextWasChanged) base.OnTextChanged(e);


			if (DebounceOnTextChanged != null)
			{
				if (0 == debounceTarget)
				{
					// Example: an edit at t=1000 ms sets the deadline to 2200, and an edit at 1500
					// moves it to 2700 through the else branch. The loop wakes at 2200, finds 500
					// ms left, sleeps again, and fires at 2700.
					debounceTarget = DateTimeOffset.Now.ToUnixTimeMilliseconds() + _debounceDuration;
					_log.Info($"creating debounce task from thread {Thread.CurrentThread.ManagedThreadId}");
					DebouncedOnTextChanged();
				}
				else
				{
					debounceTarget = DateTimeOffset.Now.ToUnixTimeMilliseconds() + DEFAULT_DEBOUNCE_TIMER;
				}
			}
		}

		/// <summary>
		/// async void: the caller does not wait, so an exception from the converters or the action
		/// is logged here rather than returned to it.
		/// </summary>
		protected async void DebouncedOnTextChanged()
		{
			while (debounceTarget > 0)
			{
				_log.Info($"debounce wakeup called from {Thread.CurrentThread.ManagedThreadId}");
				// Recomputed on every pass because edits made during the await may have moved the
				// deadline.
				var delayMs = debounceTarget - DateTimeOffset.Now.ToUnixTimeMilliseconds();

				if (delayMs > 0)
				{
					_log.Info($"delaytime {debounceTarget - DateTimeOffset.Now.ToUnixTimeMilliseconds()} captured on thread {Thread.CurrentThread.ManagedThreadId}");
					await Task.Delay(TimeSpan.FromMilliseconds(delayMs));
				}
				else
				{
					// Zero stops the loop after this pass and lets the next edit start a new one.
					debounceTarget = 0;
					// Converts the text at fire time, not at the time of the edit; a converter
					// that throws ends the loop here, and the action is not run.
					try
					{
						var val = StringToValueOverride != null ? StringToValueOverride(this.Text) : StringToValue(this.Text);
						DebounceOnTextChanged?.Invoke(val);
					}
					catch (Exception ex)
					{
						_log.Error(nameof(DebouncedOnTextChanged), ex);
					}
				}
			}
		}

		private readonly static ILog _log = LogManager.GetLogger("AsyncActionTextBox{T}");
	}
}
