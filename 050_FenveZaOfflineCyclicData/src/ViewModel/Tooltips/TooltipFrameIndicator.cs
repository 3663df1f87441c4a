namespace FenveZa.OfflineCyclicData.ViewModel.Tooltips
{
    /// <summary>
    /// A line of a tooltip frame that shows a state (a communication timeout, …) at its level.
    /// </summary>
    public class TooltipFrameIndicator : TooltipFrameItem
    {
        private IndicatorLevel _level;

        public TooltipFrameIndicator(string text)
        {
            Text = text;
        }

        public string Text { get; private set; }

        public IndicatorLevel Level
        {
            get { return _level; }
            set
            {
                if (_level == value)
                {
                    return;
                }

                _level = value;
                OnPropertyChanged("Level");
            }
        }
    }
}
