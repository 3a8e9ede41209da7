/// <summary>
/// Shows a small fixed-size window with two rows of large orange hour, minute and second labels:
/// local time on top and UTC below, each tagged with a smaller white caption. A WinForms timer
/// raises Tick on the UI thread once per second, and the handler rewrites all six digit labels
/// directly. The labels read "00" until the first tick, one second after construction. Closing the
/// form disposes the timer, so no updates run after it is gone.
/// </summary>
public class ClockForm : Form
{
    private Label hoursLabel;
    private Label minutesLabel;
    private Label secondsLabel;

    private Label hoursLabel_utc;
    private Label minutesLabel_utc;
    private Label secondsLabel_utc;

    private Label timezoneLabel_local;
    private Label timezoneLabel_utc;

    private System.Windows.Forms.Timer timer;

    public ClockForm()
    {
        InitializeClock();
    }

    private void InitializeClock()
    {
        FormBorderStyle = FormBorderStyle.FixedSingle;
        Text = "Clock";
        MinimizeBox = false;
        MaximizeBox = false;

        // Set fixed window size
        Width = 220;
        // Setting the minimum and maximum sizes to the same values as Width and Height stops the
        // user from resizing the fixed layout below.
        Height = 150;
        MinimumSize = new Size(Width, Height);
        MaximumSize = new Size(Width, Height);

        // Set background color to black
        BackColor = Color.Black;

        hoursLabel = new Label();
        minutesLabel = new Label();
        secondsLabel = new Label();

        // Digit columns sit 55 pixels apart at x 45, 100 and 155. The local row is at y 20 and the
        // UTC row is at y 60.
        ConfigureLabel(hoursLabel, 45, 20, "00");
        ConfigureLabel(minutesLabel, 100, 20, "00");
        ConfigureLabel(secondsLabel, 155, 20, "00");

        hoursLabel_utc = new Label();
        minutesLabel_utc = new Label();
        secondsLabel_utc = new Label();

        ConfigureLabel(hoursLabel_utc, 45, 60, "00");
        ConfigureLabel(minutesLabel_utc, 100, 60, "00");
        ConfigureLabel(secondsLabel_utc, 155, 60, "00");

        timezoneLabel_local = new Label();
        timezoneLabel_utc = new Label();

        // The captions are placed 8 pixels below their digit rows, at 28 versus 20 and 68 versus
        // 60, to line up the smaller 14-point text with the 24-point digits.
        ConfigureTimezoneLabel(timezoneLabel_local, 0, 28, "LOC");
        ConfigureTimezoneLabel(timezoneLabel_utc, 0, 68, "UTC");

        timer = new System.Windows.Forms.Timer();
        timer.Interval = 1000; // Update every second
        timer.Tick += Timer_Tick;
        timer.Start();
        FormClosed += (sender, e) => timer.Dispose(); // a closed clock stops ticking
    }

    private void ConfigureLabel(Label label, int x, int y, string text)
    {
        label.ForeColor = Color.Orange;
        label.Font = new Font("Arial", 24, FontStyle.Bold);
        label.Text = text;
        label.Location = new Point(x, y);
        label.AutoSize = true;
        Controls.Add(label);
    }

    private void ConfigureTimezoneLabel(Label label, int x, int y, string text)
    {
        label.ForeColor = Color.White;
        label.Font = new Font("Arial", 14, FontStyle.Bold);
        label.Text = text;
        label.Location = new Point(x, y);
        label.AutoSize = true;
        Controls.Add(label);
    }

    private void Timer_Tick(object sender, EventArgs e)
    {
        // Hours, minutes and seconds are all formatted from this single DateTime.Now value.
        // Separate reads could straddle a second boundary and show a mismatched time.
        DateTime currentTime = DateTime.Now;
        hoursLabel.Text = currentTime.ToString("HH");
        minutesLabel.Text = currentTime.ToString("mm");
        secondsLabel.Text = currentTime.ToString("ss");

        currentTime = DateTime.UtcNow;
        hoursLabel_utc.Text = currentTime.ToString("HH");
        minutesLabel_utc.Text = currentTime.ToString("mm");
        secondsLabel_utc.Text = currentTime.ToString("ss");

    }
}
