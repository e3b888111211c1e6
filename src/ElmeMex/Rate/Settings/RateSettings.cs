namespace ElmeMex.Rate.Settings
{
    public class RateSettings
    {
        public class RateTexts
        {
            public string Title { get; set; }
            public string Message { get; set; }
            public string LaterButton { get; set; }
            public string OkButton { get; set; }
        }

        public bool WillUseNativePopup { get; set; }
        public bool ShouldUseIOSNativePopup { get; set; }
        public int QuestionLimitPerVersion { get; set; }
        public double MinimumActiveTimePerSession { get; set; }
        public int MinimumSessionStarts { get; set; }
        public double MinimumDaysInterval { get; set; }
        public int MinimumPositiveExperiences { get; set; }
        public RateTexts Texts { get; set; } = new RateTexts();
    }
}
