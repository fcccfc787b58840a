using System;

namespace Zallevan.Engine.Platform.Ime
{
    /// <summary>
    /// 게임 특화 IME 서비스 인터페이스입니다.
    /// </summary>
    public interface IImeService
    {
        /// <summary>
        /// IME 텍스트 입력을 시작합니다.
        /// </summary>
        void StartTextInput();

        /// <summary>
        /// IME 텍스트 입력을 중지합니다.
        /// </summary>
        void StopTextInput();

        /// <summary>
        /// 현재 텍스트 입력이 활성화되어 있는지 확인합니다.
        /// </summary>
        /// <returns>활성화되어 있으면 true, 아니면 false</returns>
        bool IsTextInputActive { get; }

        /// <summary>
        /// 텍스트 입력 영역을 설정합니다.
        /// </summary>
        /// <param name="rect">텍스트 입력 영역</param>
        void SetTextInputRect(System.Drawing.Rectangle rect);

        /// <summary>
        /// 텍스트 조합 이벤트입니다.
        /// </summary>
        event EventHandler<EventArgs.TextCompositionEventArgs> TextComposition;

        /// <summary>
        /// 텍스트 입력 이벤트입니다.
        /// </summary>
        event EventHandler<EventArgs.TextInputEventArgs> TextInput;
    }
}
