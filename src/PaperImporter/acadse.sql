-- The paper importer's database; column order as its INSERTs use it.
CREATE DATABASE IF NOT EXISTS acadse;
USE acadse;

CREATE TABLE IF NOT EXISTS papers (
    Id_ppr INT AUTO_INCREMENT PRIMARY KEY,
    name VARCHAR(255) NOT NULL,
    year INT
);

CREATE TABLE IF NOT EXISTS authors (
    Id_aut INT AUTO_INCREMENT PRIMARY KEY,
    name VARCHAR(255) NOT NULL
);

CREATE TABLE IF NOT EXISTS tags (
    Id_tag INT AUTO_INCREMENT PRIMARY KEY,
    name VARCHAR(255) NOT NULL
);

CREATE TABLE IF NOT EXISTS paper_tag (
    Id_tag INT NOT NULL,
    Id_ppr INT NOT NULL
);

CREATE TABLE IF NOT EXISTS paper_author (
    Id_aut INT NOT NULL,
    Id_ppr INT NOT NULL
);

CREATE TABLE IF NOT EXISTS paper_contents (
    id INT AUTO_INCREMENT PRIMARY KEY,
    file_name VARCHAR(255),
    title VARCHAR(255),
    text TEXT
);
