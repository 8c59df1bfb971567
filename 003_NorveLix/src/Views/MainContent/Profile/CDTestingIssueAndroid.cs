#pragma warning disable RECS0092 // Convert field to readonly
#pragma warning disable RECS0108 // Warns about static fields in generic types

namespace NorveLix.Views.MainContent.Profile
{
	using global::System;
	using global::System.Diagnostics.CodeAnalysis;
	using global::System.Runtime.CompilerServices;
	using global::System.Collections.Generic;
	using global::System.Windows.Input;
	using global::System.ComponentModel;
	using global::Xamarin.Forms;
	using global::Xamarin.Forms.Xaml;

	[global::Xamarin.Forms.Xaml.XamlCompilationAttribute(global::Xamarin.Forms.Xaml.XamlCompilationOptions.Compile)]
	[global::Xamarin.Forms.Xaml.XamlFilePathAttribute(@"Views\MainContent\Profile\CDTestingIssueAndroid.xaml")]
	public partial class CDTestingIssueAndroid : global::Xamarin.Forms.ContentPage
	{
	}
}
