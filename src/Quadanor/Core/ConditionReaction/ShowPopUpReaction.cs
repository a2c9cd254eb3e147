/*
 * Reaction that shows a localized pop-up, except while a save is being loaded.
 */
using Quadanor.Core.Localization;
using Quadanor.Riddlord;
using Quadanor.Riddlord.Managers;
using Quadanor.Core.Saver;

namespace Quadanor.Core.ConditionReaction
{
	public class ShowPopUpReaction : DelayedReaction
	{
		public PopUpType Type;
		public int IDLanguageTitle;
		public ScriptableLocalization LanguageTitle;
		public string Title;
		public int IDLanguageDescription;
		public ScriptableLocalization LanguageDescription;
		public string Description;
		public UnityEngine.Sprite Icon;
		public float Time;
		protected override void SpecificInit()
		{
		}

		protected override void ImmediateReaction()
		{
			if (Saver.Saver.isLoading)
			{
				return;
			}

			// Any inspector values of Title and Description are discarded here, so each ends up
			// empty unless its localization asset is assigned.
			Title = Description = string.Empty;

			if(LanguageTitle)
			{
				Title = LanguageTitle.GetText(IDLanguageTitle);
			}

			if(LanguageDescription)
			{
				Description = LanguageDescription.GetText(IDLanguageDescription);
			}

			// Both texts pass through VerticalWrap with 20 before PopUpManager shows them along
			// with Icon and Time.
			Singleton<PopUpManager>.Instance.Show(Type, Core.Texts.TextFormatter.VerticalWrap(20, Title), Core.Texts.TextFormatter.VerticalWrap(20, Description), Icon, Time);
		}
	}
}
