namespace NorveLix.Views.MainContent.Tracker {
    using Xamarin.Forms;
    using Xamarin.Forms.Xaml;
    
    
    public partial class TrackerPage : Xamarin.Forms.ContentPage {

        private void __InitComponentRuntime() {
            Xamarin.Forms.Xaml.Extensions.LoadFromXaml(this, typeof(TrackerPage));
            trackerViewModel = ((NorveLix.ViewModels.TrackerViewModel)(this.FindByName("trackerViewModel")));
            LayoutView = ((Xamarin.Forms.Grid)(this.FindByName("LayoutView")));
            HeaderView = ((NorveLix.Views.MainContent.Views.HeaderView)(this.FindByName("HeaderView")));
            noncmeLayoutView = ((Xamarin.Forms.Grid)(this.FindByName("noncmeLayoutView")));
            TrackPagegridcontainer = ((Xamarin.Forms.Grid)(this.FindByName("TrackPagegridcontainer")));
            tbCME = ((Syncfusion.XForms.TabView.SfTabItem)(this.FindByName("tbCME")));
            CMEGrid = ((Xamarin.Forms.Grid)(this.FindByName("CMEGrid")));
            lblStateCME = ((Xamarin.Forms.Label)(this.FindByName("lblStateCME")));
            cbCMEStates = ((Syncfusion.XForms.ComboBox.SfComboBox)(this.FindByName("cbCMEStates")));
            lblDateRangeCEM = ((Xamarin.Forms.Label)(this.FindByName("lblDateRangeCEM")));
            cbCMEDateRange = ((Syncfusion.XForms.ComboBox.SfComboBox)(this.FindByName("cbCMEDateRange")));
            btnTranscriptCME = ((Syncfusion.XForms.Buttons.SfButton)(this.FindByName("btnTranscriptCME")));
            btnOtherCreditsCME = ((Syncfusion.XForms.Buttons.SfButton)(this.FindByName("btnOtherCreditsCME")));
            btnEditCME = ((Syncfusion.XForms.Buttons.SfButton)(this.FindByName("btnEditCME")));
            lblCMERequiredCredits = ((Xamarin.Forms.Label)(this.FindByName("lblCMERequiredCredits")));
            lblCMERequiredCreditsNoState = ((Xamarin.Forms.Label)(this.FindByName("lblCMERequiredCreditsNoState")));
            trackerChart = ((Syncfusion.SfChart.XForms.DoughnutSeries)(this.FindByName("trackerChart")));
            chartDataMarker = ((Syncfusion.SfChart.XForms.ChartDataMarker)(this.FindByName("chartDataMarker")));
            lblCMEEarnedCredits = ((Xamarin.Forms.Label)(this.FindByName("lblCMEEarnedCredits")));
            lblCMERemianingCredits = ((Xamarin.Forms.Label)(this.FindByName("lblCMERemianingCredits")));
            SlCountdown = ((Xamarin.Forms.StackLayout)(this.FindByName("SlCountdown")));
            lblCMEYears = ((Xamarin.Forms.Label)(this.FindByName("lblCMEYears")));
            lblCMEMonths = ((Xamarin.Forms.Label)(this.FindByName("lblCMEMonths")));
            lblCMEDays = ((Xamarin.Forms.Label)(this.FindByName("lblCMEDays")));
            lblCMEReportingCycle = ((Xamarin.Forms.Label)(this.FindByName("lblCMEReportingCycle")));
            lblCMEDeadline = ((Xamarin.Forms.Button)(this.FindByName("lblCMEDeadline")));
            SlCountdownNoState = ((Xamarin.Forms.StackLayout)(this.FindByName("SlCountdownNoState")));
            SlAdditionalReq = ((Xamarin.Forms.StackLayout)(this.FindByName("SlAdditionalReq")));
            lblAdditionalReq = ((Xamarin.Forms.Label)(this.FindByName("lblAdditionalReq")));
            lblAdditionalReqMsg = ((Xamarin.Forms.Label)(this.FindByName("lblAdditionalReqMsg")));
            tbMOC = ((Syncfusion.XForms.TabView.SfTabItem)(this.FindByName("tbMOC")));
            MOCGrid = ((Xamarin.Forms.Grid)(this.FindByName("MOCGrid")));
            cbMOCDateRange = ((Syncfusion.XForms.ComboBox.SfComboBox)(this.FindByName("cbMOCDateRange")));
            lblMocSpecilaity = ((Xamarin.Forms.Label)(this.FindByName("lblMocSpecilaity")));
            trackerChartMOC = ((Syncfusion.SfChart.XForms.DoughnutSeries)(this.FindByName("trackerChartMOC")));
            SlAdditionalReqMoc = ((Xamarin.Forms.StackLayout)(this.FindByName("SlAdditionalReqMoc")));
            lblAdditionalReqMoc = ((Xamarin.Forms.Label)(this.FindByName("lblAdditionalReqMoc")));
            lblAdditionalReqMsgMoc = ((Xamarin.Forms.Label)(this.FindByName("lblAdditionalReqMsgMoc")));
            miniplayertracker = ((NorveLix.Views.Custom_Views.MiniAudioPlayer)(this.FindByName("miniplayertracker")));
        }
    }
}
