using System;
using System.ComponentModel;
using System.Drawing;
using Zallevan.Engine.Platform.Ime;
using Zallevan.Engine.Platform.Ime.EventArgs;

namespace Zallevan.Engine.Platform
{
    public interface IPlatform : IDisposable
    {
        // 폼 속성
        Icon Icon { get; set; }
        bool AllowDrop { get; set; }
        double Opacity { get; set; }
        Size ClientSize { get; set; }
        Point Location { get; set; }
        FormBorderStyle FormBorderStyle { get; set; }
        Size MinimumSize { get; set; }
        FormWindowState WindowState { get; set; }
        bool TopMost { get; set; }
        bool MaximizeBox { get; set; }
        bool Visible { get; set; }
        bool ShowInTaskbar { get; set; }
        bool IsDisposed { get; }

        // 메서드
        Rectangle RectangleToScreen(Rectangle actualViewport);
        void BringToFront();
        void Focus();
        void Invalidate();
        void CenterToScreen();
        void Invoke(Action action);
        DialogResult ShowMessageBox(string text, string caption, MessageBoxButtons buttons, MessageBoxIcon icon = MessageBoxIcon.Asterisk, MessageBoxDefaultButton defaultButton = MessageBoxDefaultButton.Button1);

        DialogResult ShowMessageBox(string text);

        // 이벤트
        event EventHandler<MouseEventArgs> MouseWheel;
        event EventHandler<MouseEventArgs> MouseDown;
        event EventHandler<MouseEventArgs> MouseUp;
        event CancelEventHandler Closing;
        event EventHandler<object> DragEnter;
        event EventHandler<object> DragDrop;
        event EventHandler<EventArgs> LocationChanged;
        event EventHandler<EventArgs> SizeChanged;
        event EventHandler<EventArgs> Activated;
        event EventHandler<EventArgs> ClientSizeChanged;
        event EventHandler<EventArgs> Resize;
        event EventHandler<EventArgs> ResizeEnd;

        // IME 서비스 (옵셔널)
        IImeService? ImeService { get; }
    }

    /// <summary>
    /// 메시지 박스의 기본 버튼을 지정합니다.
    /// </summary>
    public enum MessageBoxDefaultButton
    {
        /// <summary>
        /// 첫 번째 버튼이 기본 버튼입니다.
        /// </summary>
        Button1 = 0,

        /// <summary>
        /// 두 번째 버튼이 기본 버튼입니다.
        /// </summary>
        Button2 = 256,

        /// <summary>
        /// 세 번째 버튼이 기본 버튼입니다.
        /// </summary>
        Button3 = 512,

        /// <summary>
        /// 네 번째 버튼이 기본 버튼입니다.
        /// </summary>
        Button4 = 768,
    }

    public enum FormWindowState
    {
        // 요약:
        //     기본 크기와 위치를 사용하는 폼.
        Normal,
        // 요약:
        //     최소화된 폼.
        Minimized,
        // 요약:
        //     최대 크기로 표시되는 폼.
        Maximized
    }

    /// <summary>
    /// 마우스 버튼 상태를 나타내는 비트 필드 열거형입니다.
    /// 여러 버튼을 동시에 누른 상태를 표현할 수 있습니다.
    /// </summary>
    [Flags]
    public enum MouseButtons
    {
        /// <summary>
        /// 왼쪽 마우스 버튼을 나타냅니다.
        /// </summary>
        Left = 1048576,

        /// <summary>
        /// 마우스 버튼이 눌리지 않은 상태를 나타냅니다.
        /// </summary>
        None = 0,

        /// <summary>
        /// 오른쪽 마우스 버튼을 나타냅니다.
        /// </summary>
        Right = 2097152,

        /// <summary>
        /// 가운데(휠) 마우스 버튼을 나타냅니다.
        /// </summary>
        Middle = 4194304,

        /// <summary>
        /// 확장 버튼 1(일반적으로 뒤로가기)을 나타냅니다.
        /// </summary>
        XButton1 = 8388608,

        /// <summary>
        /// 확장 버튼 2(일반적으로 앞으로가기)를 나타냅니다.
        /// </summary>
        XButton2 = 16777216,
    }
}
