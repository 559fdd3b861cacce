// Stand-in for Fungus's Writer: on a SayDialog, it holds a written line until the next-line input. The
// text appears at once (no typing); IsWriting stays true until the line is done.
using System;
using UnityEngine;

namespace Fungus
{
	public class Writer : MonoBehaviour, IDialogInputListener
	{
		[NonSerialized] protected bool isWriting;
		[NonSerialized] protected bool isWaitingForInput;
		[NonSerialized] int _WriteFrame = -1;
		[NonSerialized] Action _OnComplete;

		public virtual bool IsWriting { get { return isWriting; } }
		public virtual bool IsWaitingForInput { get { return isWaitingForInput; } }

		/// <summary>A line was written: finish now, or on the next-line input when waitForInput.</summary>
		public virtual void Write(bool waitForInput, Action onComplete)
		{
			_OnComplete = onComplete;
			_WriteFrame = Time.frameCount;
			isWriting = waitForInput;
			isWaitingForInput = waitForInput;
			if (!waitForInput) Finish();
		}

		/// <summary>The next-line input; the input of the frame a line was written in doesn't count for it.</summary>
		public virtual void OnNextLineEvent()
		{
			if (!isWaitingForInput || Time.frameCount == _WriteFrame) return;
			isWaitingForInput = false;
			isWriting = false;
			Finish();
		}

		void Finish()
		{
			Action a = _OnComplete;
			_OnComplete = null;
			if (a != null) a();
		}
	}
}
