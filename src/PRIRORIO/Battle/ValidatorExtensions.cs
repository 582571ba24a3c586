/*
 * Lets any object ask listeners whether something may go ahead. Validate posts a type-specific
 * notification carrying a Validator, which stays valid unless a listener calls Invalidate.
 */
using UnityEngine;
using UnityEngine.Events;
using SyleRel.Notifications;

namespace PRIRORIO.Battle
{
	public class Validator
	{
		public Validator ()
		{
			isValid = true;
		}

		public bool isValid
		{
			get;
			private set;
		}

		public void Invalidate ()
		{
			isValid = false;
		}
	}

	public static class ValidatorExtensions
	{
		public static bool Validate (this object target)
		{
			var validator = new Validator ();
			var notification = target.GetType ().ValidateNotification ();
			target.PostNotification (notification, validator);
			return validator.isValid;
		}
	}
}
