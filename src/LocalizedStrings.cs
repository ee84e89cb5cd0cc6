/*
 * Looks up user-interface strings in one of three languages. Each text is held as a three-element
 * array whose positions follow the Language enum. The constructor turns a language code into one
 * Language value, then copies the matching element of every array it adds into a Hashtable keyed
 * by StringKey. GetText reads only that table, so the language is fixed for the lifetime of an
 * instance and a different language needs a new instance. Keys, arrays and Add calls are kept in
 * step by hand: a key with no Add call yields null, and ClearTexts makes every lookup yield null.
 */
using System;
using System.Collections;

namespace App
{
	/// <summary>
	/// Dictionary handler for 
	/// Polish, English and Russian languages
	/// 
	/// Word choice for index in array is always:
	/// 0 = Polish
	/// 1 = English
	/// 2 = Russian
	/// 
	/// </summary>
	public class LocalizedStrings
	{

		
		/// <summary>
		/// Every array the constructor reads must hold at least three entries, because it indexes
		/// each one with the Language value 0, 1 or 2; a shorter array throws
		/// IndexOutOfRangeException while the instance is being built. These are instance fields,
		/// so all the arrays are allocated again for every new LocalizedStrings, although the
		/// lookup table receives at most one element from each.
		/// </summary>
		private readonly string[] legendTexts={"Legenda","Legend","Легенда"};
		private readonly string[] humidityTexts={"Wilgotność","Humidity","Bлажность"};
		private readonly string[] temperatureTexts={"Temperatura","Temperature","Tемпература"};
		private readonly string[] additionalTemperatureTexts={"Temperatura dodatkowa","Additional temperature","добавочнa температура"};
		private readonly string[] leafWetnessTexts={"Zwilżenie","Leaf wetness","Yвлажнение листьев"};
		private readonly string[] infectionPercentTexts={"Procent infekcji","Infection percent","Прoцeнт угрожения"};
		private readonly string[] infectionsTexts={"Infekcje","Infections","Yгрожения"};
		private readonly string[] precipitationTexts={"Opad","Precipitation","Oсадок"};
		private readonly string[] sprayTexts={"Oprysk","Spray","прыскивание"};
		private readonly string[] spraysTexts={"Opryski","Sprays","Oпрыскивания"};
		private readonly string[] graphTexts={"Wykres","Graph","Диаграмма"};
		private readonly string[] dewPointTexts={"Punkt rosy","Dew point","точка росы"};
		/// <summary>
		/// The arrays from fileTexts down to exitTexts feed the StringKey members File through
		/// Exit, in the same order as they are declared in the enum.
		/// </summary>
		private readonly string[] fileTexts={"Plik","File","Файл"};
		private readonly string[] newFileTexts={"Nowy plik","New file","Hовый файл"};
		private readonly string[] loadFileTexts={"Wczytaj plik","Load file","Bчитай файл"};
		private readonly string[] importTexts={"Importuj","Import","Импортируй"};
		private readonly string[] setDefaultFileTexts={"Ustaw plik domyślny","Set default file","Поставь догадательный файл"};
		private readonly string[] printPreviewTexts={"Podgląd wydruku","Print preview","Просмотр печати"};
		private readonly string[] printGraphTexts={"Drukuj wykres","Print graph","Печатай диаграмму"};
		/// <summary>
		/// The Polish entry keeps a literal ampersand inside the word; GetText returns it
		/// unchanged, so whatever displays the text decides how that character is rendered.
		/// </summary>
		private readonly string[] exitTexts={"Zakoń&cz","Exit","Bыйди"};
		private readonly string[] languageSelectionTexts={"Wybór języka","Language selection","Bыбор языка"};
		private readonly string[] communicationTexts={"Komunikacja","Communication","Kоммуникация"};
		private readonly string[] downloadTexts={"Pobierz dane","Download","Bозьми данные"};
		/// <summary>
		/// All three entries are identical, so Upload reads the same whatever language was chosen.
		/// </summary>
		private readonly string[] uploadTexts={"Upload","Upload","Upload"};
		private readonly string[] aboutTexts={"O...","About...","O..."};
		private readonly string[] setDefaultStorageFileTexts={"Ustaw plik domyślny, w którym będziesz przechowywał dane","Set default storage file","Поставь догадательный плик, в котором будешь сохранять данные"};
		private readonly string[] dataFilesTexts={"Pliki z danymi","Data files","Файлe данных"};
		private readonly string[] allFilesTexts={"Wszystkie pliki","All files","Bce Файлe"};
		private readonly string[] myDataTexts={"moje dane","my data","my data"};
		private readonly string[] chooseFileToLoadTexts={"Wybierz plik do wczytania","Choose file to load","Bыбери файл для вчитания"};
		private readonly string[] chooseFileToImportTexts={"Wybierz plik do importu","Choose file to import","Bыбери файл для импорта"};
		/// <summary>
		/// Fragments such as this one and inLineTexts carry no placeholders; any file name or line
		/// number has to be appended by the caller after GetText returns.
		/// </summary>
		private readonly string[] importErrorTexts={"Błąd importu danych z","Import error from","Oшибка импорта данных из"};
		private readonly string[] importTextFileTexts={"Import pliku_tekstowego","Import text file","Импорт файлa текстового"};
		private readonly string[] inLineTexts={"w linii","in line","в линии"};
		private readonly string[] abortTexts={"Przerwij","Abort","Перерви"};
		/// <summary>
		/// The message texts from here to checkDeviceConnectionTexts are whole sentences, some
		/// ending with a question mark. GetText returns them as they stand, with no formatting
		/// arguments.
		/// </summary>
		private readonly string[] noDefaultFileTexts={"Niemożliwe jest działanie programu bez pliku domyślnego.","You can not use application without default file.","действие без догадательнeвo пликa невозможныйe"};
		private readonly string[] connectDeviceTexts={"Podłącz sygnalizator AVI-2001","Please connect AVI-2001 device","Подключи сигнализатор AVI-2001"};
		private readonly string[] deviceNotAvi2001Texts={"Podłączone urządzenie nie jest sygnalizatorem AVI-2001","Connected device is not AVI-2001","Подключенное устройство не является сигнализатором AVI-2001"};
		private readonly string[] usbActivationTexts={"W celu aktywacji interfejsu USB skontaktuj się z producentem","To activate USB interface please contact with manufacturer","целью активации интерфейса USB свяжись с производителем "};
		private readonly string[] usbInactiveTexts={"Sygnalizator ma nieaktywny interfejs USB","AVI-2001 USB interface is not active","Y сигнализатора неактивный интерфейс USB"};
		private readonly string[] setClockTexts={"Chcesz ustawić zegar w sygnalizatorze z komputera ?","Do you want to set date in AVI-2001 from PC ?","Xочешь поставить часы в сигнализаторе из компьютера ?"};
		private readonly string[] dateMismatchTexts={"Data w sygnalizatorze różni się od daty w komputerze","The date in device is different from PC","Дата в сигнализаторе отличается от даты в компьютере"};
		private readonly string[] searchMemoryTexts={"Przeszukać całą pamięć ?","Search whole of memory?","Пересмотреть всю память??"};
		private readonly string[] deviceMemoryErrorTexts={"Błąd w pamięci danych","Error in device memory","Ошибка б памиати даных"};
		private readonly string[] checkConnectionRetryTexts={"Sprawdź połączenie. Ponowić próbę ?","Please check connection with device. Try again?","Провери подключение. Повторить пробу ?"};
		private readonly string[] noPhysicalConnectionTexts={"Brak fizycznego połączenia z sygnalizatorem lub zainstalowanego drivera USB","No physical connection with device or USB driver is not installed","Hедостаток физического подключения с сигнализатором или нет дривера УСБ"};
		private readonly string[] checkPowerOnTexts={"Sprawdź czy sygnalizator jest włączony","Please check is device powered on","Провери, является сигнализатор включенным"};
		private readonly string[] communicationErrorTexts={"Błąd komunikacji","Communication error","Oшибка в коммуникации"};
		/// <summary>
		/// The Russian entry matches the one in checkDeviceConnectionTexts, so both keys give the
		/// same text when Russian is selected.
		/// </summary>
		private readonly string[] checkConnectionOrAppTexts={"Sprawdź połączenie lub czy inna aplikacja komunikuje się z urządzeniem.","Please check connection with device or another application is communicating with device.","Провери подключение."};
		private readonly string[] checkDeviceConnectionTexts={"Sprawdź połączenie z urządzeniem.","Please check connection with device.","Провери подключение."};
		private readonly string[] dateRangeTexts={"Podaj zakres dat","Give dates range","Дай переделы дат"};
		private readonly string[] analysisTexts={"Analiza","Analisis","Aнализ"};
		private readonly string[] calculatingTemperaturesTexts={"Obliczanie temperatur","Temperature calculations","Cосчитание температур"};
		/// <summary>
		/// This is the heading for the four settings labels that follow it: minimum wet time,
		/// maximum break time, leaf drying time and humidity threshold. Each of them has its own
		/// StringKey member.
		/// </summary>
		private readonly string[] millsAlgorithmSettingsTexts={"Ustawienia algorytmu Millsa","Mills Algorithm settings","Поставление альгоритма Майс"};
		private readonly string[] minWetTimeTexts={"Minimalny czas opadu","Minimum wet time","Bремя минимального осадка"};
		private readonly string[] maxBreakTimeTexts={"Maksymalny czas przerwy","Max break time","Mаксимальное время перерыва"};
		private readonly string[] leafDryingTimeTexts={"Czas wysychania liścia","Loaf drying time","Bремя высыхания листья"};
		private readonly string[] humidityThresholdTexts={"Próg wilgotności","Humidity threshold","Порог влажности"};
		private readonly string[] textInfectionAnalysisTexts={"Tekstowa analiza zagrożeń","Text infections analysis","Tекстовый анализ инфекции"};
		private readonly string[] startDateTexts={"Data początku","Start date","Дата начала"};
		private readonly string[] stopDateTexts={"Data końca","Stop date","Дата конца"};
		private readonly string[] saveTexts={"Zapisz","Save","Запиши"};
		private readonly string[] cancelTexts={"Anuluj","Cancel","Aннулируй"};
		private readonly string[] addTexts={"Dodaj","Add","Добави"};
		private readonly string[] editTexts={"Edytuj","Edit","Эдытуй"};
		private readonly string[] removeTexts={"Usuń","Remove","Yбери"};
		private readonly string[] applyTexts={"Zatwierdź","Apply","Yтвержди"};
		/// <summary>
		/// Weak, Average and Strong are short labels. The sentence forms for a detected infection
		/// are the three arrays starting at weakInfectionDetectedTexts.
		/// </summary>
		private readonly string[] weakTexts={"Słaba","Weak","СЛАБОЕ"};
		private readonly string[] averageTexts={"Średnia","Average","СРЕДНЕЕ"};
		private readonly string[] strongTexts={"Silna","Strong","СИЛЬНОЕ"};
		/// <summary>
		/// Ends with a colon in every language, so a caller places the value after the returned
		/// text.
		/// </summary>
		private readonly string[] effectivePeriodTexts={"Okres działania oprysku:","Effective period of spray:","Cрок действия опрыскивания:"};
		private readonly string[] currativeTexts={"interwencyjnie","currative","лечащее дествие"};
		private readonly string[] preventativeTexts={"zapobiegawczo","preventative","предупредительно"};
		private readonly string[] sprayDateTexts={"Data oprysku","Date of spray ","Дата опрыскивания"};
		private readonly string[] sprayHourTexts={"Godzina wykonania","Hour of spray","час выполнения"};
		/// <summary>
		/// Embedded newline characters make CurrativePeriod and PreventativePeriod two-line texts
		/// in every language. brandNameTexts does the same for Polish and English, while its
		/// Russian entry stays on one line.
		/// </summary>
		private readonly string[] currativePeriodTexts={"Działanie\n interwencyjne","Currative\n period","Действие\n лечащеое"};
		private readonly string[] preventativePeriodTexts={"Działanie\n zapobiegawcze","Preventative\n period","Действие\n предупредительноe"};
		private readonly string[] sprayBrandTexts={"Nazwa oprysku","Spray brand","Hазвание опрыскивания"};
		private readonly string[] commentTexts={"Komentarz","Comment","Kомментарий"};
		private readonly string[] brandNameTexts={"Nazwa środka\n (max 10 znaków)","Brand name\n (max 10 chars)","Hазвание средства – макс. 10 знаков"};
		private readonly string[] averagePrecipitationTexts={"Średni opad","Average precipitation","Cредний осадок"};
		private readonly string[] totalPrecipitationTexts={"Całkowity opad","Total precipitation","Полный осадок"};
		private readonly string[] averageTemperatureTexts={"Średnia temperatura","Average temperature","Cредняя температура"};
		private readonly string[] versionTexts={"Wersja","Version","Bерсия"};
		private readonly string[] informationTexts={"Informacje","Informations","Информации"};
		/// <summary>
		/// Only the English entry starts with, and contains, newline characters; the Polish and
		/// Russian entries are single lines. Code that lays this text out therefore sees a
		/// different number of lines depending on the language.
		/// </summary>
		private readonly string[] programDescriptionTexts={"Program graficznej prezentacji danych meteorologicznych przeznaczony do współpracy z urządzeniem AVI-2001"
				,"\nGraphical presentation of meteo\n data for AVI-2001 device"
				,"Программа графического представления метеорологических данных предназначена для сотрудничества с устройством AVI-2001"};
		private readonly string[] infectionAnalysisFromTexts={"Analiza zagrożen od","Infections analisis from","Aанализ угрожений с "};
		private readonly string[] analysisFromTexts={"Analiza od","Analisis from","Aанализ c"};
		private readonly string[] calculatedByMetTexts={"dokonana przez AVI-MET","calculated by AVI-MET","сделана через AVI_MET"};
		private readonly string[] calculatedByAviTexts={"dokonana przez AVI-2001","calculated by AVI-2001","сделана через AVI_2001"};
		private readonly string[] precipitationStartTexts={"Początek opadu","Precipitation start","Hачало осадка"};
		private readonly string[] weakInfectionDetectedTexts={"Wystąpiło zagrożenie SŁABE","WEAK infection has been detected","выступило СЛАБОЕ угрожение"};
		private readonly string[] averageInfectionDetectedTexts={"Wystąpiło zagrożenie ŚREDNIE","AVERAGE infection has been detected","выступило СРЕДНЕЕ угрожение"};
		private readonly string[] strongInfectionDetectedTexts={"Wystąpiło zagrożenie SILNE","STRONG infection has been detected","выступило СИЛЬНОЕ угрожение"};
		private readonly string[] endShortPrecipitationTexts={"Koniec naliczania - Za krótki opad","End of analysis - To short precipitation","Kонец насчитания - кopoткий осадок"};
		private readonly string[] endLongBreakTexts={"Koniec naliczania - Za długa przerwa","End of analysis - To long break","Kонец насчитания - большоя перерывa "};
		private readonly string[] analysisEndTexts={"Koniec naliczania","End of analysis","Kонец насчитания "};
		private readonly string[] goToDateTexts={"Idź do daty","Go to date","Иди к дате"};
		private readonly string[] daysOnGraphTexts={"Liczba dni na wykresie","Number of days on graph","число дней на диаграмме"};
		private readonly string[] graphOptionsTexts={"Opcje wykresu","Graph options","Oпцион диаграммы"};
		private readonly string[] nextTexts={"Dalej","Next","Дальше"};
		private readonly string[] backTexts={"Wstecz","Back","Hазад"};
		private readonly string[] dataInMemoryFromTexts={"Dane w pamięci od","Data in memory from","Данные в памяти с"};
		/// <summary>
		/// Short connecting words like this one and betweenTexts hold no dates themselves; callers
		/// join them with the values they display.
		/// </summary>
		private readonly string[] toTexts={"do","to","к"};
		private readonly string[] measurementsTexts={"pomiarów","measurements","pomiarów"};
		private readonly string[] dateTexts={"Data","Date","Дата"};
		private readonly string[] dailyAverageTemperatureTexts={"Średnia temp. tego dnia","Daily average temp.","Cредняя температура в этот день"};
		private readonly string[] sumFromBeginTexts={"Suma od początku","Sum from begin","Cумма с начала"};
		private readonly string[] arithmeticMeanTemperatureTexts={"Średnia artmetyczna temperatur za okres","Artmetic mean temperature beetwen","Cредняя температур за срок"};
		private readonly string[] dailyMaxTemperatureTexts={"Maksymalna temp. tego dnia","Daily maximum temp.","Mакс. температурa в этот день"};
		private readonly string[] dailyMinTemperatureTexts={"Minimalna temp. tego dnia","Daily minimum temp.","Mин. температурa в этот день"};
		private readonly string[] dailyAverageHumidityTexts={"Średnia wilgotność tego dnia","Daily average humidity","Cредняя Bлажность в этот день"};
		private readonly string[] meanTemperatureTexts={"Średnia temperatura","Mean temperature","Cредняя температура"};
		private readonly string[] meanHumidityTexts={"Średnia wilgotność","Mean humidity","Cредняя Bлажность"};
		private readonly string[] dailyPrecipitationTexts={"Dzienny opad","Daily precipitation","Oсадок"};
		private readonly string[] betweenTexts={"Za okres","Between","между"};
		private readonly string[] statisticalAnalysisTexts={"Analiza statystyczna","Statistical analisis","Aнализ статистический"};
	
		/// <summary>
		/// Each value is used directly as an array index in the constructor. The values must
		/// therefore stay 0, 1 and 2 and match the position of each language in every array.
		/// </summary>
		private enum Language{
			Polish = 0, English = 1, Russian = 2
		};
		/// <summary>
		/// Members number upward from Legend = 0, but those numbers are never used as indices: the
		/// boxed enum values themselves are the Hashtable keys. Reordering members therefore does
		/// not change lookups. A new member needs its own array and its own Add call, or GetText
		/// returns null for it.
		/// </summary>
		public enum StringKey{
			Legend = 0,Humidity,Temperature,AdditionalTemperature,LeafWetness,InfectionPercent,Infections,Precipitation,Spray,Sprays,Graph,DewPoint,File,NewFile,LoadFile,Import,SetDefaultFile,PrintPreview,PrintGraph,Exit,
			LanguageSelection,Communication,Download,Upload,About,SetDefaultStorageFile,DataFiles,AllFiles,MyData,ChooseFileToLoad,ChooseFileToImport,ImportError,ImportTextFile,InLine,Abort,NoDefaultFile,
			ConnectDevice,DeviceNotAvi2001,UsbActivation,UsbInactive,SetClock,DateMismatch,SearchMemory,DeviceMemoryError,CheckConnectionRetry,NoPhysicalConnection,CheckPowerOn,CommunicationError,
			CheckConnectionOrApp,CheckDeviceConnection,DateRange,Analysis,
			MillsAlgorithmSettings,MinWetTime,MaxBreakTime,LeafDryingTime,HumidityThreshold,TextInfectionAnalysis,StartDate,StopDate,CalculatingTemperatures,Save,Cancel,Add,Edit,Remove,Apply,Weak,
			Average,Strong,EffectivePeriod,Currative,Preventative,SprayDate,SprayHour,CurrativePeriod,PreventativePeriod,SprayBrand,Comment,BrandName,AveragePrecipitation,TotalPrecipitation,
			AverageTemperature,Version,Information,ProgramDescription,InfectionAnalysisFrom,AnalysisFrom,CalculatedByMet,CalculatedByAvi,PrecipitationStart,WeakInfectionDetected,
			AverageInfectionDetected,StrongInfectionDetected,EndShortPrecipitation,EndLongBreak,AnalysisEnd,GoToDate,DaysOnGraph,GraphOptions,Next,Back,DataInMemoryFrom,To,
			Measurements,Date,DailyAverageTemperature,SumFromBegin,ArithmeticMeanTemperature,DailyMaxTemperature,DailyMinTemperature,DailyAverageHumidity,MeanTemperature,DailyPrecipitation,Between,StatisticalAnalysis
		};

		/// <summary>
		/// Set once in the constructor from the language code and read only there, to pick the
		/// array element for each key.
		/// </summary>
		private Language language;
		/// <summary>
		/// Maps boxed StringKey values to the string for the selected language. The constructor
		/// fills it and ClearTexts empties it; no other member writes to it.
		/// </summary>
		private Hashtable texts=null;
		
		/// <summary>
		/// Konstruktor początkujący
		/// </summary>
		/// <param name="code">Ciąg znaków ISO-3166 reprezentujący używany język. Jeśli brak
		/// wartość z tabeli ISO-3166 to używany jest 'en'</param>
		public LocalizedStrings(string code)
		{
			// Keeps only the first two characters, so "pl-PL" becomes "pl" and "en" stays "en". A
			// null code throws NullReferenceException. A code shorter than two characters throws
			// ArgumentOutOfRangeException, because Remove is asked to start past the end of the
			// string.
			code=code.Remove(2,code.Length-2);
			// The comparison is exact and case-sensitive. "PL-pl" truncates to "PL", misses every
			// case and falls through to English, as does any other code such as "de-DE".
			switch (code){
				case "pl":
					language=Language.Polish;
					break;
				case "en":
					language=Language.English;
					break;
				case "ru":
					language=Language.Russian;
					break;
				default:
					language=Language.English;
					break;
			}
			// Each instance builds its own table. Hashtable.Add throws ArgumentException on a
			// duplicate key, so each StringKey may appear in only one Add call below.
			texts=new Hashtable();
			// Each call stores element (int)language of its array. For example, with Russian (2)
			// Legend maps to the third entry of legendTexts, and with the English fallback (1) it
			// maps to the second.
			texts.Add(StringKey.Legend,legendTexts[(int)language]);
			texts.Add(	StringKey.Humidity, humidityTexts[(int)language]);
			texts.Add(StringKey.Temperature ,temperatureTexts[(int)language]);
			texts.Add(StringKey.AdditionalTemperature, additionalTemperatureTexts[(int)language]);
			texts.Add(StringKey.LeafWetness ,leafWetnessTexts[(int)language]);
			texts.Add(StringKey.InfectionPercent, infectionPercentTexts[(int)language]);
			texts.Add(StringKey.Infections ,infectionsTexts[(int)language]);
			texts.Add(StringKey.Precipitation, precipitationTexts[(int)language]);
			texts.Add(StringKey.Spray ,sprayTexts[(int)language]);
			texts.Add(StringKey.Sprays, spraysTexts[(int)language]);
			texts.Add(StringKey.Graph ,graphTexts[(int)language]);
			texts.Add(StringKey.DewPoint, dewPointTexts[(int)language]);
			texts.Add(StringKey.File ,fileTexts[(int)language]);
			texts.Add(StringKey.NewFile, newFileTexts[(int)language]);
			texts.Add(StringKey.LoadFile ,loadFileTexts[(int)language]);
			texts.Add(StringKey.Import, importTexts[(int)language]);
			texts.Add(StringKey.SetDefaultFile ,setDefaultFileTexts[(int)language]);
			texts.Add(StringKey.PrintPreview, printPreviewTexts[(int)language]);
			texts.Add(StringKey.PrintGraph ,printGraphTexts[(int)language]);
			texts.Add(StringKey.Exit, exitTexts[(int)language]);
			texts.Add(StringKey.LanguageSelection ,languageSelectionTexts[(int)language]);
			texts.Add(StringKey.Communication, communicationTexts[(int)language]);
			texts.Add(StringKey.Download ,downloadTexts[(int)language]);
			texts.Add(StringKey.Upload, uploadTexts[(int)language]);
			texts.Add(StringKey.About ,aboutTexts[(int)language]);
			texts.Add(StringKey.SetDefaultStorageFile, setDefaultStorageFileTexts[(int)language]);
			texts.Add(StringKey.DataFiles ,dataFilesTexts[(int)language]);
			texts.Add(StringKey.AllFiles, allFilesTexts[(int)language]);
			texts.Add(StringKey.MyData ,myDataTexts[(int)language]);
			texts.Add(StringKey.ChooseFileToLoad, chooseFileToLoadTexts[(int)language]);
			texts.Add(StringKey.ChooseFileToImport, chooseFileToImportTexts[(int)language]);
			texts.Add(StringKey.ImportError, importErrorTexts[(int)language]);
			texts.Add(StringKey.ImportTextFile, importTextFileTexts[(int)language]);
			texts.Add(StringKey.InLine, inLineTexts[(int)language]);
			texts.Add(StringKey.Abort, abortTexts[(int)language]);
			texts.Add(StringKey.NoDefaultFile, noDefaultFileTexts[(int)language]);
			texts.Add(StringKey.ConnectDevice, connectDeviceTexts[(int)language]);
			texts.Add(StringKey.DeviceNotAvi2001, deviceNotAvi2001Texts[(int)language]);
			texts.Add(StringKey.UsbActivation, usbActivationTexts[(int)language]);
			texts.Add(StringKey.UsbInactive, usbInactiveTexts[(int)language]);
			texts.Add(StringKey.SetClock, setClockTexts[(int)language]);
			texts.Add(StringKey.DateMismatch, dateMismatchTexts[(int)language]);
			texts.Add(StringKey.SearchMemory, searchMemoryTexts[(int)language]);
			texts.Add(StringKey.DeviceMemoryError, deviceMemoryErrorTexts[(int)language]);
			texts.Add(StringKey.CheckConnectionRetry, checkConnectionRetryTexts[(int)language]);
			texts.Add(StringKey.NoPhysicalConnection, noPhysicalConnectionTexts[(int)language]);
			texts.Add(StringKey.CheckPowerOn, checkPowerOnTexts[(int)language]);
			texts.Add(StringKey.CommunicationError, communicationErrorTexts[(int)language]);
			texts.Add(StringKey.CheckConnectionOrApp, checkConnectionOrAppTexts[(int)language]);
			texts.Add(StringKey.CheckDeviceConnection, checkDeviceConnectionTexts[(int)language]);
			texts.Add(StringKey.DateRange, dateRangeTexts[(int)language]);
			texts.Add(StringKey.Analysis, analysisTexts[(int)language]);
			// Added right after Analysis, although StringKey declares CalculatingTemperatures
			// after StopDate. The order of these calls has no effect, because lookups go by key.
			texts.Add(StringKey.CalculatingTemperatures, calculatingTemperaturesTexts[(int)language]);
			texts.Add(StringKey.MillsAlgorithmSettings, millsAlgorithmSettingsTexts[(int)language]);
			texts.Add(StringKey.MinWetTime, minWetTimeTexts[(int)language]);
			texts.Add(StringKey.MaxBreakTime, maxBreakTimeTexts[(int)language]);
			texts.Add(StringKey.LeafDryingTime, leafDryingTimeTexts[(int)language]);
			texts.Add(StringKey.HumidityThreshold, humidityThresholdTexts[(int)language]);
			texts.Add(StringKey.TextInfectionAnalysis, textInfectionAnalysisTexts[(int)language]);
			texts.Add(StringKey.StartDate, startDateTexts[(int)language]);
			texts.Add(StringKey.StopDate, stopDateTexts[(int)language]);
			texts.Add(StringKey.Save, saveTexts[(int)language]);
			texts.Add(StringKey.Cancel, cancelTexts[(int)language]);
			texts.Add(StringKey.Add, addTexts[(int)language]);
			texts.Add(StringKey.Edit, editTexts[(int)language]);
			texts.Add(StringKey.Remove, removeTexts[(int)language]);
			texts.Add(StringKey.Apply, applyTexts[(int)language]);
			texts.Add(StringKey.Weak, weakTexts[(int)language]);
			texts.Add(StringKey.Average, averageTexts[(int)language]);
			texts.Add(StringKey.Strong, strongTexts[(int)language]);
			texts.Add(StringKey.EffectivePeriod, effectivePeriodTexts[(int)language]);
			texts.Add(StringKey.Currative, currativeTexts[(int)language]);
			texts.Add(StringKey.Preventative, preventativeTexts[(int)language]);
			texts.Add(StringKey.SprayDate, sprayDateTexts[(int)language]);
			texts.Add(StringKey.SprayHour, sprayHourTexts[(int)language]);
			texts.Add(StringKey.CurrativePeriod, currativePeriodTexts[(int)language]);
			texts.Add(StringKey.PreventativePeriod, preventativePeriodTexts[(int)language]);
			texts.Add(StringKey.SprayBrand, sprayBrandTexts[(int)language]);
			texts.Add(StringKey.Comment, commentTexts[(int)language]);
			texts.Add(StringKey.BrandName, brandNameTexts[(int)language]);
			texts.Add(StringKey.AveragePrecipitation, averagePrecipitationTexts[(int)language]);
			texts.Add(StringKey.TotalPrecipitation, totalPrecipitationTexts[(int)language]);
			texts.Add(StringKey.AverageTemperature, averageTemperatureTexts[(int)language]);
			texts.Add(StringKey.Version, versionTexts[(int)language]);
			texts.Add(StringKey.Information, informationTexts[(int)language]);
			texts.Add(StringKey.ProgramDescription, programDescriptionTexts[(int)language]);
			texts.Add(StringKey.InfectionAnalysisFrom, infectionAnalysisFromTexts[(int)language]);
			texts.Add(StringKey.AnalysisFrom, analysisFromTexts[(int)language]);
			texts.Add(StringKey.CalculatedByMet, calculatedByMetTexts[(int)language]);
			texts.Add(StringKey.CalculatedByAvi, calculatedByAviTexts[(int)language]);
			texts.Add(StringKey.PrecipitationStart, precipitationStartTexts[(int)language]);
			texts.Add(StringKey.WeakInfectionDetected, weakInfectionDetectedTexts[(int)language]);
			texts.Add(StringKey.AverageInfectionDetected, averageInfectionDetectedTexts[(int)language]);
			texts.Add(StringKey.StrongInfectionDetected, strongInfectionDetectedTexts[(int)language]);
			texts.Add(StringKey.EndShortPrecipitation, endShortPrecipitationTexts[(int)language]);
			texts.Add(StringKey.EndLongBreak, endLongBreakTexts[(int)language]);
			texts.Add(StringKey.AnalysisEnd, analysisEndTexts[(int)language]);
			texts.Add(StringKey.GoToDate, goToDateTexts[(int)language]);
			texts.Add(StringKey.DaysOnGraph, daysOnGraphTexts[(int)language]);
			texts.Add(StringKey.GraphOptions, graphOptionsTexts[(int)language]);
			texts.Add(StringKey.Next, nextTexts[(int)language]);
			texts.Add(StringKey.Back, backTexts[(int)language]);
			texts.Add(StringKey.DataInMemoryFrom, dataInMemoryFromTexts[(int)language]);
			texts.Add(StringKey.To, toTexts[(int)language]);
			texts.Add(StringKey.Measurements, measurementsTexts[(int)language]);
			texts.Add(StringKey.Date, dateTexts[(int)language]);
			texts.Add(StringKey.DailyAverageTemperature, dailyAverageTemperatureTexts[(int)language]);
			texts.Add(StringKey.SumFromBegin, sumFromBeginTexts[(int)language]);
			texts.Add(StringKey.ArithmeticMeanTemperature, arithmeticMeanTemperatureTexts[(int)language]);
			texts.Add(StringKey.DailyMaxTemperature, dailyMaxTemperatureTexts[(int)language]);
			texts.Add(StringKey.DailyMinTemperature, dailyMinTemperatureTexts[(int)language]);
			texts.Add(StringKey.DailyAverageHumidity, dailyAverageHumidityTexts[(int)language]);
			texts.Add(StringKey.MeanTemperature, meanTemperatureTexts[(int)language]);
			texts.Add(StringKey.DailyPrecipitation, dailyPrecipitationTexts[(int)language]);
			texts.Add(StringKey.Between, betweenTexts[(int)language]);
			// The table is complete at this point. Any StringKey that has no Add call above makes
			// GetText return null rather than throw.
			texts.Add(StringKey.StatisticalAnalysis, statisticalAnalysisTexts[(int)language]);
			
		}

		
		/// <summary>
		/// metoda zwracająca napis z bazy
		/// </summary>
		/// <param name="word">napis z typu LocalizedStrings.StringKey </param>
		/// <returns>Zwraca odpowiedni napis lub null, gdy brak wartości w bazie</returns>
		public string GetText(StringKey word){
			// The Hashtable indexer returns null for an absent key instead of throwing, and the
			// string cast lets that null through. Callers therefore get null after ClearTexts, for
			// a key that was never added, or for an int cast to StringKey that names no member.
			return (string)texts[word];
		}
		
		/// <summary>
		/// Removes every entry without rebuilding any of them. No member of this class refills the
		/// table afterwards, so texts can only be obtained again from a new LocalizedStrings.
		/// Calling it a second time has no further effect.
		/// </summary>
		public void ClearTexts(){
			texts.Clear();

		}
	}
}
