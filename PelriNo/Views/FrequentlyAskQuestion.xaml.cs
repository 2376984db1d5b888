/*
 * Shows a bilingual list of patient rights on a page. The constructor loads the page's markup and
 * then fills a list view with twenty-one fixed entries. Each entry has an English and an Arabic
 * text, and the list view is expected to show DescEN. When the current culture is not English, the
 * Arabic text is copied into DescEN before the list is bound, so the same binding shows either
 * language.
 */
using System.Collections.Generic;
using System.Linq;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using PelriNo.Models;

namespace PelriNo.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class FrequentlyAskQuestion : ContentPage
    {
        /// <summary>
        /// The list bound to the list view. Only this class can replace it, but the entries in it
        /// can still be changed from outside.
        /// </summary>
        public List<PatientRights> PatientRight { get; private set; }
        public FrequentlyAskQuestion()
        {
            // Creates the controls declared in the markup, including ListviewPatinfo. It must run
            // before BindPatientRight, which uses that list view.
            InitializeComponent();

            // Fills the list once, as the page is built, using the culture that is current at that
            // moment.
            BindPatientRight();
        }
        /// <summary>
        /// Builds the list from scratch on every call and binds it to the view. It can be called
        /// again, for example after the culture changes, to show the other language.
        /// </summary>
        public void BindPatientRight()
        {
            // Each call creates new entries, so the copy into DescEN below never runs twice on the
            // same object. A second call starts again from the original English text. The IDs are
            // strings counting from one.
            PatientRight = new List<PatientRights>
            {
                new PatientRights { ID = "1", DescEN = "Be informed about their rights and responsibilities.", DescAR = "أن يكون على علم بحقوقه ومسؤولياته."},
                new PatientRights { ID = "2", DescEN = "Be informed of the services provided in the hospital.", DescAR = "الحصول على معلومات عن الخدمات المقدمة في المستشفى." },
                new PatientRights { ID = "3", DescEN = "Know the identities of the physicians and the other practitioners responsible for his / her care.", DescAR = "معرفته بهوية الأطباء أو غيرهم من الممارسين أو الأخصائيين عن رعايته." },
                new PatientRights { ID = "4", DescEN = "Be treated with respect and dignity at all times and under all circumstances.", DescAR = "معاملته باحترام وكرامة في جميع الأوقات وتحت كل الظروف." },
                new PatientRights { ID = "5", DescEN = "Receive care that is respectful of their values and beliefs(provided that they don’t conflict with Islamic rules).", DescAR = "احترام عاداته وتقاليده وقيمه ومعتقداته الدينية(شريطة أن لا تتعارض مع الشريعة الإسلامية)." },
                new PatientRights { ID = "6", DescEN = "Respect and maintain their privacy during care and according to their needs.", DescAR = "احترام خصوصياته عند تقديم الرعاية الطبية حسب احتياجاته." },
                new PatientRights { ID = "7", DescEN = "Have a significant other.Chaperon or a staff member from the same gender be present during physical examination, treatment or procedure.", DescAR = "طلب وجود محرم أو من يرغب من معارفه أو أحد أفراد الفريق الصحي من نفس الجنس أصناء الفحص الطبي او العلاج." },
                new PatientRights { ID = "8", DescEN = "Maintain confidentiality of all information, communication and records related to the care.", DescAR = "الحفاظ على سرية جميع المعلومات والسجلات المتعلقة برعايته في المستشفى." },
                new PatientRights { ID = "9", DescEN = "Be protected from physical and verbal assault.", DescAR = "حمياته من الاعتداء الجسدي واللفظي." },
                new PatientRights { ID = "10", DescEN = "Appropriate assessment and management of pain.", DescAR = "التقييم والمعالجة المناسبة للألم الناتج عن حالته الصحية." },
                new PatientRights { ID = "11", DescEN = "Participate in their care including making decisions or asking questions about care and seeking a second opinion without fear or compromising care.", DescAR = "مشاركته فيما يتعلق برعايته الصحية, متمثلاً بالمشاركة في اتخاذ القرارات الخاصة بالرعاية, والسؤال عن كل ما يتعلق برعاته للحصول على رأي آخر من دون خوف من التأثير السلبي على الرعاية المقدمة له." },
                new PatientRights { ID = "12", DescEN = "Be educated about their conditions.", DescAR = "توعيته بكل ما يتعلق بحالته الصحية." },
                new PatientRights { ID = "13", DescEN = "Consent to surgery, high risk treatments and procedures anesthesia, and use of blood and blood products, after receiving adequate information.", DescAR = "أخذ موافقته الخطية بعد حصوله على المعلومات الكافية: قبل الجراحة أو التخدير أو نقل الدم ومشتقاته, أو أي إجراء عالي الخطورة." },
                new PatientRights { ID = "14", DescEN = "Refuse or discontinue treatment and be informed of the consequences if the decision, responsibilities related to such decision and available care and treatment alternatives.", DescAR = "رفض أو وقف العلاج وتزويده بالمعلومات الطافية عن العواقب المترتبة على قراره والمسؤوليات المتعلقة بهذا القرار, والعلاج البديل." },
                new PatientRights { ID = "15", DescEN = "Respectful and compassionate care at the end of life.", DescAR = "حصوله على الرعاية الكريمة والاحترام في حالة الاحتضار والوفاة." },
                new PatientRights { ID = "16", DescEN = "Be fully informed about clinical research which they agree to participate in, and the right to refuse or withdraw consent without affecting the care provided.", DescAR = "أخذ موافقته الخطية قبل المشاركة بالأبحاث العلمية والتجارب الطبية وله الحق برفض المشاركة أو الانسحاب في أي وقت دون الخوف من تأثير هذا القرار على رعايته في المستشفى."},
                new PatientRights { ID = "17", DescEN = "Be informed about donation and transplantation of organs and other tissues as per hospital policy.", DescAR = "الحصول على معلومات عن كيفية التبرع وزراعة الأعضاء والأنسجة الأخرى وفقاً لسياسة المستشفى."},
                new PatientRights { ID = "18", DescEN = "Be fully informed about clinical research which they agree to participate in, and the right to refuse or withdraw consent without affecting the care provided.", DescAR = "توفير بيئة آمنة له في جميع مرافق المستشفى."},
                new PatientRights { ID = "19", DescEN = "Voice a complaint about care or hospital services and have the complaint investigated and resolved whenever is possible.", DescAR = "تقديم الشكوى فيما يتعلق بحالته الصحية او الخدمات المقدمة والتحقيق فيها وحلها حسب إمكانيات المستشفى."},
                new PatientRights { ID = "20", DescEN = "Have their possessions protected once the hospital assumes responsibilities for protecting possessions or when the patient cannot resume responsibility." ,DescAR = "حماية ممتلكاته عندما يكون غير قادر على ذلك أو عندما يتعهد المستشفى بتحمل مسؤولية حمايتها."},
                new PatientRights { ID = "21", DescEN = "Receive a report on their medical condition according to hospital regulations.", DescAR = "حصوله على تقرير طبي عن حالته الصحية وفقا للقواعد والأنظمة المعمول بها في المستشفى." },
            };
            // Compares the string form of the current culture with exactly "en". Any other value,
            // Arabic or otherwise, takes this branch and shows the Arabic text.
            if (Localization.Current.CurrentCultureInfo.ToString() != "en")
            {
                // Walks every entry, so every row ends up in the same language.
                foreach (var p in PatientRight)
                {
                    // Overwrites the English text in place. After this, the English wording is
                    // gone from these objects and only a fresh call to this method restores it.
                    p.DescEN = p.DescAR;
                }
            }
            // Detaching the old source first makes the view let go of any earlier list before it
            // takes the new one. A plain List sends no change notices, so replacing the source is
            // how the view learns about new items.
            ListviewPatinfo.ItemsSource = null;
            // Binds the finished list. From here the rows show whatever text DescEN now holds.
            ListviewPatinfo.ItemsSource = PatientRight;
        }
    }
}
