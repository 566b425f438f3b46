using System;
using System.Linq;
using System.Windows.Input;

namespace RecoveryTools.Helpers;

/// <summary>
/// Edits a dotted IPv4 string one keystroke at a time and returns the new text with the caret
/// position to apply; the text always keeps four dot-separated blocks.
/// </summary>
public class IpAddressHelper
{
        /// <summary>
        /// Handles one typed character. The input is assumed to be a single digit already filtered
        /// by the caller, since only input[0] is written when a block is full.
        /// </summary>
        public static (string NewText, int NewCaretPosition) ProcessTextInput(
            string text,
            int selectionStart,
            int selectionLength,
            string input)
        {
            // Проверяем, что текст соответствует формату (3 точки)
            if (text.Count(c => c == '.') != 3)
            {
                // Any text without exactly three dots is replaced, so the later code can always
                // index four parts.
                text = "0.0.0.0"; // Если формат некорректен, сбрасываем на начальный ввод
            }

            // Разделяем строку на 4 части по точкам
            var parts = text.Split('.');
            var startIndices = new int[4];
            var currentIndex = 0;
            for (var i = 0; i < 4; i++)
            {
                startIndices[i] = currentIndex;
                currentIndex += parts[i].Length;
                if (i < 3)
                {
                    currentIndex += 1; // Учитываем точку
                }
            }

            // Если каретка стоит на точке, сдвигаем ее дальше
            if (selectionStart < text.Length && text[selectionStart] == '.')
            {
                // A caret on a dot belongs to the block ending at that dot, because the search
                // uses <= blockEnd.
                var currentBlock = 0;
                for (var i = 0; i < 4; i++)
                {
                    var blockEnd = startIndices[i] + parts[i].Length;
                    if (selectionStart <= blockEnd)
                    {
                        currentBlock = i;
                        break;
                    }
                }

                // Only a full three-digit block pushes the caret into the next block; a shorter
                // block keeps it so more digits can be added.
                if (parts[currentBlock].Length >= 3 && currentBlock < 3)
                {
                    currentBlock++;
                    selectionStart = startIndices[currentBlock];
                }
            }

            // Определяем текущий блок на основе позиции каретки
            var blockIndex = 0;
            // The first block whose end is at or after the caret owns it, so a caret just after a
            // block's last digit still edits that block.
            for (var i = 0; i < 4; i++)
            {
                var blockEnd = startIndices[i] + parts[i].Length;
                if (selectionStart <= blockEnd)
                {
                    blockIndex = i;
                    break;
                }
            }

            // Текущая позиция и значение блока
            var blockPosition = selectionStart - startIndices[blockIndex];
            var block = parts[blockIndex];

            // Очистка выделенного текста
            if (selectionLength > 0 && blockPosition < block.Length)
            {
                // Removal is clipped to the current block, so a selection spanning a dot never
                // deletes the dot or text in the next block.
                var lengthToRemove = Math.Min(selectionLength, block.Length - blockPosition);
                block = block.Remove(blockPosition, lengthToRemove);
            }

            // Замена или вставка нового символа
            if (block == "0")
            {
                // A lone "0" is replaced rather than prefixed, so typing "5" into "0" gives "5",
                // not "50" or "05".
                block = input;
            }
            else if (block.Length < 3)
            {
                block = block.Insert(blockPosition, input);
            }
            else
            {
                // In a full block the caret may sit at its end; it is pulled back to the last
                // digit so a full block overwrites instead of growing to four digits.
                if (blockPosition >= 3)
                {
                    blockPosition = 2;
                }

                var blockChars = block.ToCharArray();
                blockChars[blockPosition] = input[0];
                block = new string(blockChars);
            }

            // Проверка ограничения 0-255
            if (int.TryParse(block, out var value) && value > 255)
            {
                // A block over 255 rejects the whole keystroke and returns the original text and
                // caret unchanged, e.g. "25" then "6" gives 256 and is refused.
                return (text, selectionStart); // Отклоняем
            }

            parts[blockIndex] = block;

            // Заменяем пустые блоки
            for (var i = 0; i < 4; i++)
            {
                if (string.IsNullOrEmpty(parts[i]))
                {
                    parts[i] = "0";
                }
            }

            // Обновляем IP
            var newText = string.Join(".", parts);

            // Определяем новую позицию каретки
            var newCaretPosition = blockPosition + 1;
            // The caret is kept inside the edited block, one past the typed digit.
            if (newCaretPosition > parts[blockIndex].Length)
            {
                newCaretPosition = parts[blockIndex].Length;
            }

            // startIndices are from the old text; this is still right because blocks before
            // blockIndex did not change length.
            newCaretPosition = startIndices[blockIndex] + newCaretPosition;
            // Landing on a dot leaves the caret at the end of the block instead of crossing into
            // the next one.
            if (newCaretPosition < newText.Length && newText[newCaretPosition] == '.')
            {
                newCaretPosition = startIndices[blockIndex] + parts[blockIndex].Length;
            }

            newCaretPosition = Math.Min(newCaretPosition, newText.Length);

            return (newText, newCaretPosition);
        }

        /// <summary>
        /// Handles Back and Delete, with or without a selection. Other keys go through the same
        /// steps, leave the selected text alone and only normalize the text.
        /// </summary>
        public static (string NewText, int NewCaretPosition) ProcessKeyDown(
            string text,
            int selectionStart,
            int selectionLength,
            Key key)
        {
            // Проверяем, что текст соответствует IP-адресу
            if (text.Count(c => c == '.') != 3)
            {
                text = "0.0.0.0"; // Сбрасываем на начальный адрес
            }

            // Если выделен весь текст, сбрасываем на "0.0.0.0"
            if (selectionLength == text.Length && (key == Key.Back || key == Key.Delete))
            {
                // Selecting all the text resets the address and puts the caret at the start.
                return ("0.0.0.0", 0);
            }

            // Разделяем строку на 4 части по точкам
            var parts = text.Split('.');
            var startIndices = new int[4];
            var currentIndex = 0;

            for (var i = 0; i < 4; i++)
            {
                startIndices[i] = currentIndex;
                currentIndex += parts[i].Length;
                if (i < 3)
                {
                    currentIndex += 1; // Учитываем точку
                }
            }

            // **Обработка выделения текста**
            if (selectionLength > 0 && (key == Key.Back || key == Key.Delete))
            {
                int startBlock = 0, endBlock = 0;

                // Определяем блок, в котором начинается выделение
                for (var i = 0; i < 4; i++)
                {
                    var blockEnd = startIndices[i] + parts[i].Length;
                    // Strict < here, unlike the other searches, so a selection starting right
                    // after a block's last digit counts in the following block.
                    if (selectionStart < blockEnd)
                    {
                        startBlock = i;
                        break;
                    }
                }

                // Определяем блок, в котором заканчивается выделение
                for (var i = 3; i >= 0; i--)
                {
                    var blockStart = startIndices[i];
                    if (selectionStart + selectionLength > blockStart)
                    {
                        endBlock = i;
                        break;
                    }
                }

                // Если выделен только внутри одного блока, заменяем на "0"
                if (startBlock == endBlock)
                {
                    // A selection inside one block clears the whole block to "0", not just the
                    // selected digits.
                    parts[startBlock] = "0";
                    var newText = string.Join(".", parts);
                    var newCaretPosition = startIndices[startBlock];

                    // Проверяем, что курсор стоит перед точкой, и смещаем его
                    if (newCaretPosition < newText.Length && newText[newCaretPosition] == '.')
                    {
                        newCaretPosition++;
                    }

                    return (newText, newCaretPosition);
                }
                else
                {
                    // Если выделение затрагивает несколько блоков, обнуляем весь IP
                    return ("0.0.0.0", 0);
                }
            }

            // Определяем текущий блок
            var blockIndex = 0;

            // Коррекция положения каретки, если она на точке
            if (selectionStart < text.Length && text[selectionStart] == '.')
            {
                // With the caret on a dot, Back moves to the end of the previous block and Delete
                // to the start of the next, so the dot itself is never removed.
                if (key == Key.Back)
                {
                    // Переход к предыдущему блоку
                    for (var i = 0; i < 4; i++)
                    {
                        var blockEnd = startIndices[i] + parts[i].Length;
                        // Strict <, so the block after the dot is found and the step back lands
                        // on the block that ends at the dot.
                        if (selectionStart < blockEnd)
                        {
                            blockIndex = i;
                            break;
                        }
                    }

                    if (blockIndex > 0)
                    {
                        blockIndex--;
                        selectionStart = startIndices[blockIndex] + parts[blockIndex].Length;
                    }
                }
                else if (key == Key.Delete)
                {
                    // Переход к следующему блоку
                    for (var i = 0; i < 4; i++)
                    {
                        var blockEnd = startIndices[i] + parts[i].Length;
                        if (selectionStart <= blockEnd)
                        {
                            blockIndex = i;
                            break;
                        }
                    }

                    if (blockIndex < 3)
                    {
                        blockIndex++;
                        selectionStart = startIndices[blockIndex];
                    }
                }
            }
            else
            {
                for (var i = 0; i < 4; i++)
                {
                    var blockEnd = startIndices[i] + parts[i].Length;
                    if (selectionStart <= blockEnd)
                    {
                        blockIndex = i;
                        break;
                    }
                }
            }

            // Позиция курсора в блоке
            var blockPosition = selectionStart - startIndices[blockIndex];
            var block = parts[blockIndex];

            // Обработка удаления
            if (key == Key.Back)
            {
                if (blockPosition > 0)
                {
                    block = block.Remove(blockPosition - 1, 1);
                    blockPosition--;
                }
                else if (blockIndex > 0)
                {
                    // Back at the start of a block deletes the last digit of the previous block,
                    // crossing the dot.
                    blockIndex--;
                    block = parts[blockIndex];
                    blockPosition = block.Length;
                    if (blockPosition > 0)
                    {
                        block = block.Remove(blockPosition - 1, 1);
                        blockPosition--;
                    }
                }
            }
            else if (key == Key.Delete)
            {
                if (blockPosition < block.Length)
                {
                    // Delete on a lone "0" followed by a dot only moves on to the next block,
                    // since removing it would give "0" again.
                    if (block == "0" && blockPosition == 0 && selectionStart + 1 < text.Length &&
                        text[selectionStart + 1] == '.')
                    {
                        // Если блок "0", курсор в начале и есть точка, переходим к следующему блоку
                        if (blockIndex < 3)
                        {
                            blockIndex++;
                            selectionStart = startIndices[blockIndex];
                            block = parts[blockIndex];
                        }
                    }
                    else
                    {
                        block = block.Remove(blockPosition, 1);
                    }
                }
                else if (blockIndex < 3)
                {
                    blockIndex++;
                    block = parts[blockIndex];
                    if (!string.IsNullOrEmpty(block))
                    {
                        // Delete at the end of a block removes the first digit of the next block.
                        block = block.Remove(0, 1); // Удаляем первый символ
                        blockPosition = 0;
                    }
                }
            }

            // Заменяем пустые значения на "0"
            if (string.IsNullOrEmpty(block))
            {
                // An emptied block becomes "0", so the address always keeps four numeric blocks.
                block = "0";
            }

            parts[blockIndex] = block;

            // Очищаем пустые блоки
            for (var i = 0; i < 4; i++)
            {
                if (string.IsNullOrEmpty(parts[i]))
                {
                    parts[i] = "0";
                }
            }

            // Обновляем текст IP-адреса
            var resultText = string.Join(".", parts);

            // Обновляем стартовые индексы
            currentIndex = 0;
            // Offsets are rebuilt because a block may have shrunk, which moves all the blocks
            // after it.
            for (var i = 0; i < 4; i++)
            {
                startIndices[i] = currentIndex;
                currentIndex += parts[i].Length;
                if (i < 3)
                {
                    currentIndex += 1; // Учитываем точку
                }
            }

            // Вычисляем новую позицию каретки
            var newCaretPositionFinal = startIndices[blockIndex] + blockPosition;

            // Если каретка попадает на точку, смещаем её на следующий блок. After Back it stays at
            // the end of the edited block, so the next digit typed goes there.
            if (key == Key.Delete && newCaretPositionFinal < resultText.Length && resultText[newCaretPositionFinal] == '.')
            {
                newCaretPositionFinal++;
            }

            newCaretPositionFinal = Math.Min(newCaretPositionFinal, resultText.Length);

            return (resultText, newCaretPositionFinal);
        }
    }
